/*
 * Drives a numbered, step-by-step tutorial on a training ground. Action runs the setup for the
 * current _step, and the step moves on when Step is assigned from message hide callbacks, delayed
 * calls, FixedUpdate polling, OnTargetDestroy or RotateHead. Steps 0 to 8 teach driving through
 * three waypoints and destroying two target tanks. Steps 9 to 14 repeat the target part through
 * the zoom view, with the tanks moved to sniper positions. The TutorialMessage fields are shared
 * between steps, so each step re-assigns their OnHide and OnStartHide callbacks, and the
 * "HungarTutorial" saved value picks the starting step in Init.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Dordevel;

public class PolygonTutorial : TutorialController
{
	/// <summary>
	/// Static copy of Active, set in Init and cleared in OnDestroy, readable without a reference to
	/// the component.
	/// </summary>
	public static bool isActive { get; private set; }

	/// <summary>
	/// Assigned only at the end of Init when the tutorial is active, so it stays null for a
	/// finished tutorial; cleared in OnDestroy.
	/// </summary>
	public static PolygonTutorial instance;
	public WorldController WorldController;
	public WorldMissionController WorldMissionController;

	[Header("Message")]
	public TutorialMessage BaseControlMessage;

	public TutorialMessage MoveMessage;
	public TutorialMessage NotePanel;
	public TutorialMessage EllipseButtonWave;
	public TutorialMessage EllipseSmallButtonWave;
	public TutorialMessage SniperButtonMessage;
	public TutorialMessage NoteMessage;

	/// <summary>
	/// Waypoints for steps 3 to 5; FixedUpdate moves on once the player is within 5 units of the
	/// current one.
	/// </summary>
	public RadarImpulse FirstWaypoint;
	public RadarImpulse SecondWaypoint;
	public RadarImpulse ThirdWaypoint;

	public TutorialGraphicsOptimize GraphicsOptimize;
	public TutorialControlElement ControlElementMessage;

	/// <summary>
	/// The two target tanks: locked to Stay in steps 7 and 9, and counted through
	/// MapActiveObject.isActive in OnTargetDestroy.
	/// </summary>
	public TankDuelist TargetDuelist0;
	public TankDuelist TargetDuelist1;
	/// <summary>
	/// Poses the targets are moved to in step 9.
	/// </summary>
	public Transform SniperPosition0;
	public Transform SniperPosition1;

	public GameObject Border0;
	public GameObject Border1;

	/// <summary>
	/// Hint animation placed on the joystick point in steps 3, 7 and 12.
	/// </summary>
	public GameObject MoveAnimation;

	public TutorialMessage MissionCompete;

	private Tween _messageTween;
	private Sequence _radarTween;
	/// <summary>
	/// Turn summed by RotateHead while on step 1.
	/// </summary>
	private float _tankHeadRotation;

	private float _hideTimer;
	private float _moveTimer;

	public override void Init()
	{
		base.Init();
		// Maps the saved value to a start step: 0 to 5 start at step 0, 6 resumes at step 9, and 7
		// or more turns the tutorial off. For example, step 8 saves 1, which maps back to step 0,
		// while step 14 saves 7.
		int savedStep = SavePrefs.GetInt("HungarTutorial");
		if (savedStep <= 5)
		{
			_step = 0;
		}

		if (savedStep > 5 && savedStep < 7)
		{
			_step = 9;
		}

		if (savedStep >= 7)
		{
			Active = false;
		}

		isActive = Active;
		// An inactive tutorial returns here, leaving its messages untouched and instance unset.
		if (Active == false)
		{
			return;
		}

		// Each message is initialised and hidden without animation, so none shows before its step.
		GraphicsOptimize.Init();
		GraphicsOptimize.InstantHide();
		ControlElementMessage.Init();
		ControlElementMessage.InstantHide();
		MoveMessage.Init();
		MoveMessage.InstantHide();
		MissionCompete.Init();
		MissionCompete.InstantHide();
		NotePanel.Init();
		NotePanel.InstantHide();
		NoteMessage.Init();
		NoteMessage.InstantHide();
		EllipseButtonWave.Init();
		EllipseButtonWave.InstantHide();
		EllipseSmallButtonWave.Init();
		EllipseSmallButtonWave.InstantHide();
		SniperButtonMessage.Init();
		SniperButtonMessage.InstantHide();
		instance = this;
	}
	public override void StartTutorial()
	{
		// The three waypoints start hidden; the top panel and pause button are hidden for the
		// whole tutorial before the current step runs.
		FirstWaypoint.Init();
		FirstWaypoint.gameObject.SetActive(false);
		SecondWaypoint.Init();
		SecondWaypoint.gameObject.SetActive(false);
		ThirdWaypoint.Init();
		ThirdWaypoint.gameObject.SetActive(false);

		WorldController.FightUi.TopPanel.Hide();
		WorldController.FightUi.PauseButton.gameObject.SetActive(false);
		Action();
	}
	/// <summary>
	/// Runs the entry work for _step. Steps that wait on the player set up callbacks or leave
	/// FixedUpdate and OnTargetDestroy to watch, while steps 1 and 10 assign the next Step at once.
	/// </summary>
	public override void Action()
	{
		SendAnalitic();
		if (_messageTween != null)
		{
			_messageTween.Kill();
		}
		switch (_step)
		{
			case 0:
				Border0.SetActive(true);
				BaseControlMessage.Show();
				// The callback clears itself, so a later hide of this message cannot assign Step 1
				// again.
				BaseControlMessage.OnHide = delegate {
					Step = 1;
					BaseControlMessage.OnHide = null;
				};
				Amplitude.Instance.logEvent("tutorial_start");
				// After a second the frame rate has a reading, so the graphics offer can judge it.
				DOVirtual.DelayedCall(1f, delegate
				{
					SavePrefs.SetInt("FirstLaunchGraphic_fail", 0);
					GraphicsOptimize.Show();
				});
				break;
			case 1:
				Step = 2;
				break;
			case 2:
				// OnStartHide unlocks the joystick as the hint starts fading; OnHide moves on only
				// when the fade ends.
				ControlElementMessage.OnHide = delegate {
					Step = 3;
				};
				ControlElementMessage.OnStartHide = delegate {
					WorldController.FightUi.MoveControlField.gameObject.SetActive(true);
				};
				ControlElementMessage.Show(Localizator.s("joystick"), TutorialControlElement.ElementType.MoveControl, WorldController.FightUi.MoveControlField.transform);
				break;
			case 3:
				WorldController.FightUi.MoveControlField.gameObject.SetActive(true);
					FirstWaypoint.ShowImpulse(FirstWaypoint.transform.position, -1f);
					// The 0/3 counter appears only once the player starts steering, when
					// FixedUpdate hides MoveMessage.
					MoveMessage.OnStartHide = delegate {
						NotePanel.Show(Localizator.s("PilygonTutorial_message3"), "0/3");
						NoteMessage.Show(Localizator.s("reach_point"), string.Empty, 2f);
					};
					MoveMessage.Show(Localizator.s("PilygonTutorial_message2"));
					MoveAnimation.transform.position = WorldController.FightUi.MoveControl.PointObject.transform.position;
					MoveAnimation.transform.localEulerAngles = Vector3.zero;
					MoveAnimation.SetActive(true);
					Amplitude.Instance.logEvent("tutorial_joystick");
				break;
			case 4:
				// Steps 4 and 5 are entered from FixedUpdate when the previous waypoint is
				// reached; each updates the counter, shows the next waypoint and deactivates the
				// reached one.
				NotePanel.Show(Localizator.s("PilygonTutorial_message3"), "1/3");
				NoteMessage.Show(Localizator.s("reach_point") + " 2", string.Empty, 2f);
				MoveAnimation.SetActive(false);
				SecondWaypoint.ShowImpulse(SecondWaypoint.transform.position, -1f);
				FirstWaypoint.gameObject.SetActive(false);
				Amplitude.Instance.logEvent("tutorial_c_point", new Dictionary<string, object> { { "num", 1 } });
				break;
			case 5:
				NotePanel.Show(Localizator.s("PilygonTutorial_message3"), "2/3");
				NoteMessage.Show(Localizator.s("reach_point") + " 3", string.Empty, 2f);
				Amplitude.Instance.logEvent("tutorial_c_point", new Dictionary<string, object> { { "num", 2 } });
				ThirdWaypoint.ShowImpulse(ThirdWaypoint.transform.position, -1f);
				SecondWaypoint.gameObject.SetActive(false);
				break;
			case 6:
				// Driving is locked while the fire button hint plays and is unlocked in step 7;
				// the panel hides after 1 s and the hint appears after 2 s.
				WorldController.FightUi.MoveControl.interactable = false;
				NotePanel.Show(Localizator.s("PilygonTutorial_message3"), "3/3");
				NoteMessage.Show(Localizator.s("good_job"), string.Empty, 2f);
				Amplitude.Instance.logEvent("tutorial_c_point", new Dictionary<string, object> { { "num", 3 } });
				ThirdWaypoint.gameObject.SetActive(false);
				DOVirtual.DelayedCall(1f, NotePanel.Hide);
				ControlElementMessage.OnHide = delegate {
					Step = 7;
				};
				ControlElementMessage.OnStartHide = delegate {
					WorldController.FightUi.SpecialShot.gameObject.SetActive(true);
				};
				DOVirtual.DelayedCall(2f, delegate {
					ControlElementMessage.Show(Localizator.s("firebutton"), TutorialControlElement.ElementType.FireButton, WorldController.FightUi.SpecialShot.transform);
				});
				break;
			case 7:
				WorldController.FightUi.SpecialShot.gameObject.SetActive(true);
				// Both targets are reset and locked to the Stay behaviour before the shooting
				// step.
				TargetDuelist0.ReInit();
				TargetDuelist0.LockMind(TankDuelist.DuelistBehavior.Stay, true);
				TargetDuelist1.ReInit();
				TargetDuelist1.LockMind(TankDuelist.DuelistBehavior.Stay, true);
				WorldController.FightUi.MoveControl.interactable = true;
				_moveTimer = 0f;
				// MoveMessage may still hold the step 3 callbacks, so OnHide is cleared and
				// OnStartHide replaced; its hide now only swaps the hint for the 0/2 counter.
				MoveMessage.OnHide = null;
				MoveMessage.OnStartHide = delegate
				{
					NotePanel.Show(Localizator.s("PilygonTutorial_message5"), "0/2");
					NoteMessage.Show(Localizator.s("PilygonTutorial_message5"), string.Empty, 2f);
					MoveAnimation.SetActive(false);
				};
				MoveMessage.Show(Localizator.s("PilygonTutorial_message4"));
				MoveAnimation.transform.position = WorldController.FightUi.MoveControl.PointObject.transform.position;
				// Same hint as step 3, turned 270 degrees.
				MoveAnimation.transform.localEulerAngles = new Vector3(0, 0, 270);
				MoveAnimation.SetActive(true);
				Amplitude.Instance.logEvent("tutorial_tank_swipe");
				break;
			case 8:
				MoveAnimation.SetActive(false);
				EllipseButtonWave.gameObject.SetActive(false);
				// Ends the first part: the fight UI hides, GameController.instance.Hungar is
				// called after 5 s, and 1 is saved.
				MissionCompete.Show(Localizator.s("mission_complete").ToUpper());
				DOVirtual.DelayedCall(5f, delegate {
					GameController.instance.Hungar();
				});
				WorldController.FightUi.Hide();
				SavePrefs.SetInt("HungarTutorial", 1);
				break;
			case 9:
				// Sniper part: targets take the sniper poses, movement is locked until step 12,
				// and the fire button stays visible but unusable until step 13.
				Border1.SetActive(true);
				WorldController.FightUi.MoveControl.interactable = false;
				TargetDuelist0.ReInit();
				TargetDuelist0.LockMind(TankDuelist.DuelistBehavior.Stay, true);
				TargetDuelist0.transform.position = SniperPosition0.transform.position;
				TargetDuelist0.transform.eulerAngles = SniperPosition0.transform.eulerAngles;
				TargetDuelist1.ReInit();
				TargetDuelist1.LockMind(TankDuelist.DuelistBehavior.Stay, true);
				TargetDuelist1.transform.position = SniperPosition1.transform.position;
				TargetDuelist1.transform.eulerAngles = SniperPosition1.transform.eulerAngles;
				WorldController.FightUi.MoveControlField.gameObject.SetActive(true);
				WorldController.FightUi.SpecialShot.gameObject.SetActive(true);
				WorldController.FightUi.SpecialShot.Interactable = false;
				ControlElementMessage.OnHide = delegate {
					Step = 10;
				};
				ControlElementMessage.OnStartHide = delegate {
					WorldController.FightUi.BinocularsButton.gameObject.SetActive(true);
				};
				// The binoculars hint waits 0.5 s; its OnStartHide shows the button and OnHide
				// moves on to step 10.
				DOVirtual.DelayedCall(0.5f, delegate {
					ControlElementMessage.Show(Localizator.s("sniperbutton"), TutorialControlElement.ElementType.SniperButton, WorldController.FightUi.BinocularsButton.transform);
				});
				break;
			case 10:
				WorldController.FightUi.BinocularsButton.gameObject.SetActive(true);
				SniperButtonMessage.Show(Localizator.s("PilygonTutorial_message6"));
				Amplitude.Instance.logEvent("tutorial_aim");
				Step = 11;
				break;
			case 11:
				// Only marks the binoculars button; FixedUpdate moves to step 12 once the zoom is
				// active.
				ShowWaveAnitation(EllipseSmallButtonWave, WorldController.FightUi.BinocularsButton.gameObject);
				break;
			case 12:
				SniperButtonMessage.Hide();
				MoveMessage.OnStartHide = delegate
				{
					NotePanel.Show(Localizator.s("PilygonTutorial_message5"), "0/2");
					NoteMessage.Show(Localizator.s("PilygonTutorial_message5"), string.Empty, 2f);
					MoveAnimation.SetActive(false);
				};
				MoveMessage.OnHide = delegate
				{
					// Cleared first, so later hides of the shared MoveMessage cannot assign step
					// 13 again.
					MoveMessage.OnHide = null;
					Step = 13;
				};
				MoveMessage.Show(Localizator.s("PilygonTutorial_message4"));
				MoveAnimation.transform.position = WorldController.FightUi.MoveControl.PointObject.transform.position;
				MoveAnimation.transform.localEulerAngles = new Vector3(0, 0, 270);
				MoveAnimation.SetActive(true);
				WorldController.FightUi.MoveControl.interactable = true;
				EllipseSmallButtonWave.Hide();
				Amplitude.Instance.logEvent("tutorial_aim_swipe");
				break;
			case 13:
				WorldController.FightUi.MoveControl.interactable = true;
				// Firing is allowed again and the wave marks the fire button; OnTargetDestroy
				// counts the targets from here.
				WorldController.FightUi.SpecialShot.Interactable = true;
				NotePanel.Show(Localizator.s("PilygonTutorial_message5"), "0/2");
				ShowWaveAnitation(EllipseButtonWave, WorldController.FightUi.SpecialShot.gameObject);
				break;
			case 14:
				MoveAnimation.SetActive(false);
				EllipseButtonWave.gameObject.SetActive(false);
				MissionCompete.Show(Localizator.s("mission_complete").ToUpper());
				DOVirtual.DelayedCall(5f, delegate
				{
					GameController.instance.Hungar();
				});
				WorldController.FightUi.Hide();
				// Saving 7 makes Init switch the tutorial off on later launches.
				SavePrefs.SetInt("HungarTutorial", 7);
				break;
		}
	}

	/// <summary>
	/// Sizes and places the wave message over the target control by copying its RectTransform size
	/// and anchored position, then shows it. Anchored positions are relative to each rect's own
	/// anchors, so the overlay matches the control only where both share parent space and
	/// anchoring. An empty or null messageText takes the plain Show().
	/// </summary>
	public static void ShowWaveAnitation(TutorialMessage message, GameObject canvasTarget, string messageText = "")
	{
		RectTransform rectTransform = canvasTarget.GetComponent<RectTransform>();
		RectTransform messageRect = message.GetComponent<RectTransform>();
		messageRect.sizeDelta = rectTransform.sizeDelta;
		messageRect.anchoredPosition = rectTransform.anchoredPosition;
		if (string.IsNullOrEmpty(messageText))
		{
			message.Show();
		}
		else
		{
			message.Show(messageText);
		}
	}

	/// <summary>
	/// Polls progress for steps that finish on movement or zoom; other steps do nothing here.
	/// </summary>
	private void FixedUpdate()
	{
		switch (_step)
		{
			case 3:
				// Steering hides the hint once the joystick's squared length passes 0.1, about
				// 0.32 in length; for example (0.3, 0.2) gives 0.13 and hides it.
				if(MoveMessage.isActiveAndEnabled)
				if (WorldController.FightUi.MoveControl.Direction.sqrMagnitude > 0.1f)
				{
					MoveMessage.Hide();
				}
				// A waypoint counts as reached within 5 world units of the player, checked every
				// physics tick, even while the hint is still showing.
				if ((WorldController.PlayerMachine.position - FirstWaypoint.transform.position).magnitude < 5f)
				{
					Step = 4;
				}
				break;
			case 4:
				if ((WorldController.PlayerMachine.position - SecondWaypoint.transform.position).magnitude < 5f)
				{
					Step = 5;
				}
				break;
			case 5:
				if ((WorldController.PlayerMachine.position - ThirdWaypoint.transform.position).magnitude < 5f)
				{
					Step = 6;
				}
				break;
			case 7:
				if (MoveMessage.isActiveAndEnabled)
					if (WorldController.FightUi.MoveControl.Direction.sqrMagnitude > 0.1f)
					{
						MoveMessage.Hide();
					}
				// When auto-aim has a target the wave marks the fire button; the
				// isActiveAndEnabled test keeps it from being re-shown every tick.
				if (WorldController.FightUi.AutoTargetController.PlayerCurrentTarget != null)
				{
					if (!EllipseButtonWave.isActiveAndEnabled)
					{
						ShowWaveAnitation(EllipseButtonWave, WorldController.FightUi.SpecialShot.gameObject);
					}
				}
				break;
			case 11:
				if (WorldController.FightUi.CameraControll.ZoomIsActive)
				{
					WorldController.FightUi.BinocularsButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
					Step = 12;
				}
				break;
			case 12:
				if (MoveMessage.isActiveAndEnabled)
					if (WorldController.FightUi.MoveControl.Direction.sqrMagnitude > 0.1f)
					{
						MoveMessage.Hide();
					}
				break;
		}
	}
	/// <summary>
	/// Counts kills from the two duelists' MapActiveObject.isActive flags, not from the object
	/// passed in, and only in steps 7 and 13. Both inactive shows 2/2 and moves to step 8 or 14
	/// after 2 s; exactly one inactive shows 1/2. Each call re-reads both flags, so it reports the
	/// current total rather than counting calls.
	/// </summary>
	public void OnTargetDestroy(DestroybleObject target)
	{
		switch (_step)
		{
			case 7:
				if (!TargetDuelist0.MapActiveObject.isActive && !TargetDuelist1.MapActiveObject.isActive)
				{
					if (MoveMessage.isActiveAndEnabled)
					{
						MoveMessage.Hide();
					}
					NotePanel.Show(Localizator.s("PilygonTutorial_message5"), "2/2");
					NoteMessage.Show(Localizator.s("good_job"), string.Empty, 2f);
					DOVirtual.DelayedCall(2f, delegate
					{
						NotePanel.Hide();
						Step = 8;
						});
					Amplitude.Instance.logEvent("tutorial_tank_killed", new Dictionary<string, object> { { "num", 2 } });
				}
				else if (!TargetDuelist0.MapActiveObject.isActive || !TargetDuelist1.MapActiveObject.isActive)
				{
					if (MoveMessage.isActiveAndEnabled)
					{
						MoveMessage.Hide();
					}
					NotePanel.Show(Localizator.s("PilygonTutorial_message5"), "1/2");
					Amplitude.Instance.logEvent("tutorial_tank_killed", new Dictionary<string, object> { { "num", 1 } });
				}
				break;
			case 13:
				if (!TargetDuelist0.MapActiveObject.isActive && !TargetDuelist1.MapActiveObject.isActive)
				{
					NotePanel.Show(Localizator.s("PilygonTutorial_message5"), "2/2");
					NoteMessage.Show(Localizator.s("good_job"), string.Empty, 2f);
					DOVirtual.DelayedCall(2f, delegate
					{
						NotePanel.Hide();
						Step = 14;
					});
					Amplitude.Instance.logEvent("tutorial_tank_killed_aim", new Dictionary<string, object> { { "num", 2 } });
				}
				else if (!TargetDuelist0.MapActiveObject.isActive || !TargetDuelist1.MapActiveObject.isActive)
				{
					NotePanel.Show(Localizator.s("PilygonTutorial_message5"), "1/2");
					Amplitude.Instance.logEvent("tutorial_tank_killed_aim", new Dictionary<string, object> { { "num", 1 } });
				}
				break;
		}
	}

	/// <summary>
	/// Sums head turns only while active and on step 1; reaching 40 moves to step 2. For example
	/// deltas 15, 15 and 10 reach 40 on the third call, and negative deltas subtract.
	/// </summary>
	public void RotateHead(float deltaRotate)
	{
		if (Active && _step == 1)
		{
			_tankHeadRotation += deltaRotate;
			if (_tankHeadRotation >= 40f)
			{
				Step = 2;
			}
		}
	}

	/// <summary>
	/// Clears the static references so they do not outlive the component.
	/// </summary>
	private void OnDestroy()
	{
		instance = null;
		isActive = false;
	}
}
