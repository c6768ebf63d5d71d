/*
 * Shows the same sheep animations as FishNode, but can be rebound. start(name) selects the status
 * page by name, collects the clips from the newly shown sheepNode child and rehooks the drop and
 * grow end handlers, so it has to run before the play methods. Cutting happens once per start:
 * isCut blocks repeats until the next start resets it. The delays returned come from FishNode's
 * static constants.
 */
using System.Collections.Generic;
using FairyGUI;

namespace EducationUI
{
	public class GameInstanceSheepNode : GComponent
	{
		public bool createTipsSa;

		/// <summary>
		/// start fills this with the current child's clips only; it is empty until start runs.
		/// </summary>
		public List<GMovieClip> _clipList;

		public string targetName;
		/// <summary>
		/// Set by the first playCutAni and cleared by start.
		/// </summary>
		public bool isCut;

		public GComponent sheepNode { get { return GetChild(string.Format("sheepNode{0}", status.selectedIndex + 1)).asCom; } }

		public Controller sheepController { get { return sheepNode.GetController("status"); } }

		public GMovieClip cutAni { get { return (GMovieClip)sheepNode.GetChild("cutAni"); } }

		public GMovieClip growAni1 { get { return (GMovieClip)sheepNode.GetChild("growAni1"); } }

		public GMovieClip growAni2 { get { return (GMovieClip)sheepNode.GetChild("growAni2"); } }

		public GMovieClip holdAni { get { return (GMovieClip)sheepNode.GetChild("holdAni"); } }

		public GMovieClip dropAni { get { return (GMovieClip)sheepNode.GetChild("dropAni"); } }

		public Controller status;
		public SheepNode1 sheepNode1;
		public SheepNode2 sheepNode2;
		public SheepNode3 sheepNode3;
		public SheepNode4 sheepNode4;
		public SheepNode5 sheepNode5;
		public const string URL = "ui://i5c3g3lsmubetadj3s";

		public override void ConstructFromResource()
		{
			base.ConstructFromResource();

			_clipList = new List<GMovieClip>();
		}

		public void start(string name)
		{
			// Clearing first drops the clips of the previously shown child, so playNowAni no
			// longer touches them.
			_clipList.Clear();
			isCut = false;
			targetName = name;

			status.selectedPage = targetName;

			_clipList.Add(cutAni);
			_clipList.Add(growAni1);
			_clipList.Add(growAni2);
			_clipList.Add(holdAni);

			// Removing before adding keeps a handler from being attached twice when start runs
			// again on the same page.
			dropAni.onPlayEnd.Remove(onDropPlayEndEvent);
			growAni2.onPlayEnd.Remove(onGrowPlayEndEvent);

			dropAni.onPlayEnd.Add(onDropPlayEndEvent);
			growAni2.onPlayEnd.Add(onGrowPlayEndEvent);

			playHoldAni();
		}

		public override void Dispose()
		{
			// Only the clips of the currently selected child are unhooked.
			if (dropAni != null)
			{
				dropAni.onPlayEnd.Remove(onDropPlayEndEvent);
			}
			if (growAni2 != null)
			{
				growAni2.onPlayEnd.Remove(onGrowPlayEndEvent);
			}
			base.Dispose();
		}

		public void updateByUIData(FishUIData uiData)
		{
			playHoldAni();
		}

		public float playCutAni()
		{
			// A second cut before the next start replays nothing and returns 0; cut then cut
			// yields about 1.033, then 0.
			if (isCut)
			{
				return 0;
			}
			// The drop overlay starts alongside the cut. It isn't in _clipList, so playNowAni
			// leaves it running, and its end handler hides it.
			playDropAni();

			isCut = true;
			sheepController.selectedPage = "cut";

			playNowAni(cutAni);

			cutAni.SetPlaySettings(0, -1, 1, -1);

			return FishNode.SheepCutDelay;
		}

		public float playGrowAni()
		{
			sheepController.selectedPage = "grow";

			playNowAni(growAni2);

			// Plays once; onGrowPlayEndEvent then returns the node to the hold loop.
			growAni2.SetPlaySettings(0, -1, 1, -1);

			return FishNode.SheepGrowDelay;
		}

		public float playGrowHoldAni()
		{
			sheepController.selectedPage = "growHold";

			playNowAni(growAni1);

			growAni1.SetPlaySettings(0, -1, 0, -1);

			return FishNode.SheepGrowStayDelay;
		}

		public float playHoldAni()
		{
			sheepController.selectedPage = "hold";

			playNowAni(holdAni);

			holdAni.SetPlaySettings(0, -1, 0, -1);

			return FishNode.SheepStayDelay;
		}

		public void playDropAni()
		{
			dropAni.visible = true;
			dropAni.SetPlaySettings(0, -1, 1, -1);
		}

		private void onDropPlayEndEvent()
		{
			dropAni.visible = false;
		}

		private void onGrowPlayEndEvent()
		{
			playHoldAni();
		}

		private void playNowAni(GMovieClip ani)
		{
			ani.frame = 0;
			ani.playing = true;

			foreach (var tempAni in _clipList)
			{
				if (tempAni != ani)
				{
					tempAni.playing = false;
					tempAni.frame = 0;
				}
			}
		}


		public static GameInstanceSheepNode CreateInstance()
		{
			return (GameInstanceSheepNode)UIPackage.CreateObject("EducationUI", "GameInstanceSheepNode");
		}

		public override void ConstructFromXML(FairyGUI.Utils.XML xml)
		{
			base.ConstructFromXML(xml);

			this.status = this.GetControllerAt(0);
			// Only five children are bound here, each cast to the type with its own number.
			this.sheepNode1 = (SheepNode1)this.GetChildAt(0);
			this.sheepNode2 = (SheepNode2)this.GetChildAt(1);
			this.sheepNode3 = (SheepNode3)this.GetChildAt(2);
			this.sheepNode4 = (SheepNode4)this.GetChildAt(3);
			this.sheepNode5 = (SheepNode5)this.GetChildAt(4);
		}
	}
}
