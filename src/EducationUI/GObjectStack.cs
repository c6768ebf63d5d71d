/*
 * Static integer slots 0, 1 and 2 for three node kinds; Max is 3.
 */
using UnityEngine;
using FairyGUI;

namespace EducationUI
{
	internal class GObjectStack
	{
		public static int FishNode;

		public static int FoodCircleNode = 1;

		public static int GoldDropNode = 2;

		public static int Max = 3;
	}
}
