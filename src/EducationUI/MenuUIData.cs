/*
 * Plain holder pairing a menu cell type with buoy data.
 */
namespace EducationUI
{
	public class MenuUIData
	{
		public MenuCellNodeType type;
		public BuoyData buoyData;
	}
}
