/*
 * Drives one animated sheep display inside a FairyGUI component. The status controller picks which
 * sheepNode child is shown, and every animation property is looked up again on that current child
 * each time it is read. ConstructFromResource picks the page from the current scene name, collects
 * four clips into _clipList, and hooks end-of-play handlers on the drop and grow clips. Each play
 * method switches the child's own status controller and restarts one clip through playNowAni,
 * which stops the others. It then returns a delay constant a caller can wait on. The grow clip
 * plays once and then returns to the hold loop through its end handler.
 */
using FairyGUI;
using UnityEngine;
using System.Collections.Generic;


namespace EducationUI
{
	public class FishNode : GComponent
	{
		/// <summary>
		/// Evaluates to about 1.033; playHoldAni returns it, and GameInstanceSheepNode reuses it.
		/// </summary>
		public static float SheepStayDelay = 31 / 30f;

		/// <summary>
		/// About 3.033, the value playGrowAni returns.
		/// </summary>
		public static float SheepGrowDelay = 91 / 30f;

		/// <summary>
		/// About 1.7, the value playGrowHoldAni returns.
		/// </summary>
		public static float SheepGrowStayDelay = 51 / 30f; 

		/// <summary>
		/// About 1.033, the value playCutAni returns.
		/// </summary>
		public static float SheepCutDelay = 31 / 30f;

		public bool createTipsSa;

		public List<GMovieClip> _clipList;

		/// <summary>
		/// Built from the selected index plus one, so index 0 gives child sheepNode1. It is looked
		/// up again on every access, so it follows changes to status.
		/// </summary>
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
		public SheepNode4 sheepNode3;
		public SheepNode5 sheepNode4;
		public SheepNode6 sheepNode5;
		public SheepNode3 sheepNode6;
		public SheepNode7 sheepNode7;
		public const string URL = "ui://i5c3g3lsof13tadiy0";

		public override void ConstructFromResource()
		{
			base.ConstructFromResource();

			_clipList = new List<GMovieClip>();

			// Relies on status having been assigned in ConstructFromXML. The scene name selects
			// the page, and with it the sheepNode child that the clip properties below read.
			status.selectedPage = SettingManager.Instance.currentSceneName;

			// The clips come from the child selected just above. dropAni is left out, so
			// playNowAni never stops or rewinds it.
			_clipList.Add(cutAni);
			_clipList.Add(growAni1);
			_clipList.Add(growAni2);
			_clipList.Add(holdAni);

			// Handlers go only on this child's clips. The drop clip hides itself when done, and
			// the one-shot grow clip hands back to the hold loop.
			dropAni.onPlayEnd.Add(onDropPlayEndEvent);
			growAni2.onPlayEnd.Add(onGrowPlayEndEvent);
		}

		/// <summary>
		/// Handlers are removed from the clips of the current status page only, then the node is
		/// disposed.
		/// </summary>
		public override void Dispose()
		{
			dropAni.onPlayEnd.Remove(onDropPlayEndEvent);
			growAni2.onPlayEnd.Remove(onGrowPlayEndEvent);
			base.Dispose();
		}

		public static FishNode CreateInstance(FishUIData uiData, bool createTipsSa = false)
		{
			FishNode node = (FishNode)FairyGUI.UIPackage.CreateObject("EducationUI", "FishNode");
			node.createTipsSa = createTipsSa;
			node.createExtraParts();
			// Leaves the new node in the looping hold animation.
			node.updateByUIData(uiData);
			return node;
		}

		private void createExtraParts()
		{

		}

		public void updateByUIData(FishUIData uiData)
		{
			playHoldAni();
		}

		public float playCutAni()
		{
			sheepController.selectedPage = "cut";

			playNowAni(cutAni);

			// Plays once (times = 1) from frame 0 to the last frame and stops there.
			cutAni.SetPlaySettings(0, -1, 1, -1);

			return SheepCutDelay;
		}

		public float playGrowAni()
		{
			sheepController.selectedPage = "grow";

			playNowAni(growAni2);

			growAni2.SetPlaySettings(0, -1, 1, -1);

			return SheepGrowDelay;
		}

		public float playGrowHoldAni()
		{
			sheepController.selectedPage = "growHold";

			playNowAni(growAni1);

			// times = 0 loops the clip until another play method stops it.
			growAni1.SetPlaySettings(0, -1, 0, -1);

			return SheepGrowStayDelay;
		}

		public float playHoldAni()
		{
			sheepController.selectedPage = "hold";

			playNowAni(holdAni);

			holdAni.SetPlaySettings(0, -1, 0, -1);

			return SheepStayDelay;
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

		/// <summary>
		/// Restarts the given clip from frame 0, then stops and rewinds every other clip in
		/// _clipList. After the call, at most one listed clip is playing.
		/// </summary>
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

		public static FishNode CreateInstance()
		{
			return (FishNode)UIPackage.CreateObject("EducationUI", "FishNode");
		}

		public override void ConstructFromXML(FairyGUI.Utils.XML xml)
		{
			base.ConstructFromXML(xml);
			
			// Children are bound by position, and each field number follows the child index, not
			// the type name; for example, child 2 is cast to SheepNode4.
			this.status = this.GetControllerAt(0);
			this.sheepNode1 = (SheepNode1)this.GetChildAt(0);
			this.sheepNode2 = (SheepNode2)this.GetChildAt(1);
			this.sheepNode3 = (SheepNode4)this.GetChildAt(2);
			this.sheepNode4 = (SheepNode5)this.GetChildAt(3);
			this.sheepNode5 = (SheepNode6)this.GetChildAt(4);
			this.sheepNode6 = (SheepNode3)this.GetChildAt(5);
			this.sheepNode7 = (SheepNode7)this.GetChildAt(6);
		}
	}
}
