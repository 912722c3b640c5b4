/*
 * Builds each solar system scene from a table of Body rows: an audio manager, the player's ship
 * with its cameras and trails, the game controller with its canvas, HUD, subviews and modals, and
 * one CelestialBody for each row. Bodies first creates every body in table order, so a star must
 * come before the bodies lit by it and a planet before its moons. A second pass then adds chart
 * descriptors, which need every body's final position. Most references are set directly with Set.
 * FillAll on the ship and on the canvas runs last and gives each serialized field still empty an
 * object of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static StarlaneHost.SceneKit;
using Object = UnityEngine.Object;

namespace StarlaneHost
{
    /// <summary>The three solar system scenes: the game's controller with its whole UI, the player's ship, and a table of bodies each.</summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The kind chooses the Physical row, the interaction message, the emphasis and the flags.
        /// Uninhabited bodies count as planets for containers and isPlanet but get no atmosphere.
        /// </summary>
        enum Kind { Star, Planet, Uninhabited, Moon, Artifact }

        /// <summary>A body as the scene holds it; a moon's position is relative to its planet.</summary>
        class Body
        {
            /// <summary>
            /// Planet names a moon's parent body and is null for everything else. Description falls
            /// back to a generated sentence.
            /// </summary>
            public string Name, Planet, Description;
            public Kind Kind;
            public Vector3 Position;
            public Type Trader;
            /// <summary>
            /// Music is null for bodies that have no music of their own.
            /// </summary>
            public Music? Music;
            public Body(string name, Kind kind, float x, float y, float z, Type trader = null, Music? music = null, string planet = null, string description = null)
            {
                Name = name; Kind = kind; Position = new Vector3(x, y, z); Trader = trader; Music = music; Planet = planet;
                // The generated sentence picks "a" for stars, planets and moons and "an" for the
                // other kinds, for example "Old Satellite is an artifact of this system."
                Description = description ?? name + (kind == Kind.Star || kind == Kind.Planet || kind == Kind.Moon ? " is a " : " is an ") + kind.ToString().ToLower() + " of this system.";
            }
        }

        // Size, interact distance, gravity distance (above interact x 12), top speed in airspace, gravity mass.
        static readonly Dictionary<Kind, float[]> Physical = new Dictionary<Kind, float[]>
        {
            { Kind.Star, new[] { 8000f, 800f, 20000f, 200f, 500f } },
            { Kind.Planet, new[] { 400f, 40f, 1000f, 40f, 60f } },
            { Kind.Uninhabited, new[] { 300f, 30f, 800f, 30f, 40f } },
            { Kind.Moon, new[] { 100f, 10f, 300f, 15f, 10f } },
            { Kind.Artifact, new[] { 4f, 2f, 100f, 8f, 0f } },
        };

        // The new game's ship starts at DesignConstants.INITIAL_POSITION facing about (0.96, 0, 0.28): Taranis lies 60 000 ahead.
        static readonly Body[] System1 =
        {
            new Body("Gemini A", Kind.Star, 0, 0, 0),
            new Body("Taranis", Kind.Planet, 1040518, 0, -605682, typeof(TaranisTrader), Music.Taranis, description: "A desert planet where traders gather.\nIts moon [Kipu] is rich in moon rocks."),
            new Body("Kipu", Kind.Moon, 2000, 0, 1500, typeof(GenericMoonTrader), planet: "Taranis", description: "A dusty moon circling [Taranis]."),
            new Body("Old Satellite", Kind.Artifact, 1010000, 1000, -640000, typeof(DecommissionedSatelliteTrader)),
            new Body("Sylvanus", Kind.Planet, 800000, 20000, -300000, typeof(SylvanusTrader)),
            new Body("Eshu", Kind.Uninhabited, 1200000, -10000, -900000, music: Music.Abandoned),
            new Body("Fortuna", Kind.Planet, 600000, 0, -700000, typeof(FortunaTrader)),
            new Body("Proximus", Kind.Planet, 1300000, 30000, -400000, typeof(ProximusTrader), Music.Proximus),
            new Body("Delphin", Kind.Planet, 900000, 0, -1000000, typeof(DelphinTrader)),
            new Body("Galeane", Kind.Planet, 400000, -20000, -400000, typeof(GaleaneTrader)),
        };

        // Systems 2 and 3 are entered at their SolarSystemData entry point, facing -x.
        static readonly Body[] System2 =
        {
            new Body("Alaz", Kind.Star, 2500000, 0, 0),
            new Body("Kerberos", Kind.Planet, 4400000, 0, 20000, typeof(KerberosTrader), Music.Kerberos),
            new Body("Wreckage", Kind.Artifact, 4460000, 500, -15000, typeof(FloatingWreckageTrader)),
            new Body("Acheron", Kind.Planet, 4000000, 50000, 300000, typeof(AcheronTrader)),
            new Body("Titania", Kind.Planet, 3600000, -30000, -200000, typeof(TitaniaTrader), Music.Titania),
        };

        /// <summary>
        /// Nyx's position (1800, 0, -1000) is measured from Lucina's Locality, not from the origin
        /// of the system.
        /// </summary>
        static readonly Body[] System3 =
        {
            new Body("Uorosar", Kind.Star, 1500000, 0, 0),
            new Body("Lucina", Kind.Planet, 3360000, 260000, 30000, typeof(LucinaTrader), Music.Jojura),
            new Body("Nyx", Kind.Moon, 1800, 0, -1000, typeof(NyxTrader), planet: "Lucina", description: "A watchful moon of [Lucina]."),
            new Body("Nasflora", Kind.Planet, 3000000, 200000, -250000, typeof(NasfloraTrader), Music.Oceanis),
            new Body("Eos", Kind.Planet, 2800000, 300000, 200000, typeof(EosTrader), Music.Ori),
        };

        static partial void RegisterSolarSystems()
        {
            // All three system scenes are built by the same method, each from its own table, when
            // loaded.
            Engine.RegisterScene("SolarSystem1", () => SolarSystem(System1));
            Engine.RegisterScene("SolarSystem2", () => SolarSystem(System2));
            Engine.RegisterScene("SolarSystem3", () => SolarSystem(System3));
        }

        static void SolarSystem(Body[] bodies)
        {
            // Ship, UI and bodies are built before any FillAll, so a field of a game type with a
            // static Instance property is matched to the object already built rather than left
            // empty.
            Audio();
            var ship = Ship();
            var game = GameUI();
            Bodies(bodies);
            FillAll(ship.gameObject);
            // game.transform.parent is the canvas GameUI made, so the whole UI is filled in one
            // call. Bodies are not passed to FillAll.
            FillAll(game.transform.parent.gameObject);
        }

        // ---- the player's ship -------------------------------------------------------------------

        static PlayerShip Ship()
        {
            var go = Obj("PlayerShip");
            // A Rigidbody of mass 1. Every engine trail below gets this same body as its ship.
            go.AddComponent<Rigidbody>().mass = 1f;
            var ship = go.AddComponent<PlayerShip>();
            // The geometry container sits under the rotation pivot. The trail spawn point and the
            // camera gimbal hang from the ship itself instead.
            var pivot = Obj("ShipRotationPivot", go.transform);
            var geometry = Obj("ShipGeometryContainer", pivot.transform);
            var spawn = Obj("EngineTrailSpawnPoint", go.transform);
            Set(ship, "shipRotationPivot", pivot);
            Set(ship, "shipGeometryContainer", geometry);
            Set(ship, "engineTrailSpawnPoint", spawn);
            // One model per ship type, each with an Engine child at local z 1.5 and two wing
            // trails. The fields are named after the model: ShipGeometryUfo, ShipGeometryUfoEngine
            // and ShipGeometryUfoWingTrails.
            foreach (var model in new[] { "Ufo", "Sparrow", "Parrot", "Crow", "Falcon", "Condor" })
            {
                // All six models start inactive.
                var model3d = Obj("ShipGeometry" + model, geometry.transform, false);
                var engine = Obj("Engine", model3d.transform);
                engine.transform.localPosition = new Vector3(0, 0, 1.5f);
                Set(ship, "ShipGeometry" + model, model3d);
                Set(ship, "ShipGeometry" + model + "Engine", engine);
                Set(ship, "ShipGeometry" + model + "WingTrails", new[] { "Left", "Right" }.Select(side =>
                {
                    var wingTrail = Add<WingTrail>("WingTrail" + side, model3d.transform);
                    // The trail's length and grow time are set here. Fill gives its remaining
                    // fields.
                    Set(wingTrail, "maxLength", 4f);
                    Set(wingTrail, "scaleUpTime", 1f);
                    return Fill(wingTrail);
                }).ToList());
            }
            // One engine trail per gear, stored in regTrail, powerTrail, subWarpTrail and
            // warpTrail, all using the one spawn point as their engine.
            foreach (var gear in new[] { "reg", "power", "subWarp", "warp" })
            {
                var trail = Add<EngineTrail>(gear + "Trail", go.transform);
                Set(trail, "engine", spawn.transform);
                Set(trail, "ship", go.GetComponent<Rigidbody>());
                Set(trail, "thrustTrailMaxLength", 3f);
                Set(trail, "thrustScaleUpTime", 0.5f);
                Set(trail, "velocityTrailMaxLength", 6f);
                Set(trail, "topSpeed", 100f);
                Set(ship, gear + "Trail", trail);
            }
            var dust = Add<ParticleSystem>("DustParticles", go.transform);
            // World simulation space leaves emitted dust where it was emitted as the ship moves.
            dust.simulationSpace = ParticleSystemSimulationSpace.World;
            Set(ship, "dustParticleSystem", dust);

            var gimbalContainer = Obj("CameraGimbalContainer", go.transform);
            var gimbal = Add<CameraGimbal>("CameraGimbal", gimbalContainer.transform);
            // The gimbal is offset by (0, 3, -15) inside its container, and all three cameras are
            // its children, so they move together.
            gimbal.transform.localPosition = new Vector3(0, 3, -15);
            // The main camera also carries a Skybox and a FloatingOrigin whose playerShip field is
            // this ship.
            var main = Add<Camera>("MainCamera", gimbal.transform).gameObject.AddComponent<MainCameraManager>();
            main.gameObject.AddComponent<Skybox>();
            Set(main.gameObject.AddComponent<FloatingOrigin>(), "playerShip", ship);
            // The skybox and near-field cameras get only a CameraManager. The main camera's
            // manager is given the skybox one.
            var skyboxCamera = Add<Camera>("SkyboxCamera", gimbal.transform).gameObject.AddComponent<CameraManager>();
            var near = Add<Camera>("NearFieldCamera", gimbal.transform).gameObject.AddComponent<CameraManager>();
            Set(main, "skyboxCameraManager", skyboxCamera);
            Set(main, "skybox", main.GetComponent<Skybox>());
            // Near clip plane at most 1, with lower limits of 0.3 by large bodies and 0.05 by
            // small ones, as the field names say. Field of view 60, up to 100.
            Set(main, "maxNearClipPlane", 1f);
            Set(main, "minNearClipPlaneLargeBody", 0.3f);
            Set(main, "minNearClipPlaneSmallBody", 0.05f);
            Set(main, "regularFOV", 60f);
            Set(main, "maxFOV", 100f);
            Set(main, "warpOverlayColor", new Color(0.6f, 0.2f, 1f, 0.5f));
            Set(ship, "mainCamera", main);
            Set(ship, "nearFieldCamera", near);
            Set(ship, "cameraGimbal", gimbal);
            Set(ship, "cameraGimbalContainer", gimbalContainer);
            return ship;
        }

        // ---- the game controller and its UI -------------------------------------------------------

        static GameController GameUI()
        {
            var canvas = Add<Canvas>("GameCanvas");
            // Giving the canvas a RectTransform makes Obj give one to everything built under it.
            // The size is 1920 by 1080.
            canvas.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
            var ui = canvas.transform;
            var scaler = canvas.gameObject.AddComponent<CanvasScalerManager>();
            // The game, subview and tutorial controllers are children of the canvas, so the
            // canvas's FillAll reaches them. SolarSystem finds the canvas as the game controller's
            // parent.
            var game = Add<GameController>("GameController", ui);
            var subviews = Add<SubviewController>("SubviewController", ui);
            var ftue = Add<FTUEController>("FTUEController", ui);
            Set(game, "subviewController", subviews);
            Set(game, "canvasScalerManager", scaler);
            Set(game, "ftueController", ftue);

            var hud = Obj("HUD", ui);
            var hudGroup = hud.AddComponent<CanvasGroup>();
            // The HUD is the only hideable content listed. Its CanvasGroup is also the group the
            // discover message controller fades.
            Set(subviews, "GameHUDHideableContent", new List<GameObject> { hud });
            // The pan area gets pointer down and up entries. Trigger returns the EventTrigger, and
            // the PanArea is read back from the same object.
            Set(game, "panArea", Trigger(Add<PanArea>("PanArea", hud.transform).gameObject, EventTriggerType.PointerDown, EventTriggerType.PointerUp).GetComponent<PanArea>());
            // Three diamond containers named after the emphasis strengths Weak, Regular and
            // Strong, in that order in the list.
            Set(game, "targetDiamondContainersByEmph", new[] { "Weak", "Regular", "Strong" }.Select(e => Obj("TargetDiamonds" + e, hud.transform)).ToList());
            Set(game, "targetDiamondPrefab", TargetDiamondPrefab());
            Button("MenuButton", hud.transform, "MENU", subviews, "ShowMenuView");
            Set(game, "mapButton", Button("MapButton", hud.transform, "MAP", subviews, "ShowStarChartView").gameObject);
            // Lock camera and disable autopilot start hidden. Inactive returns the button, so the
            // field still holds it.
            Set(game, "lockCameraButton", Inactive(Button("LockCameraButton", hud.transform, "LOCK CAMERA", game, "ResetCamera")));
            Set(game, "disableAutopilotButton", Inactive(Button("DisableAutopilotButton", hud.transform, "DISABLE AUTOPILOT", game, "DisableAutopilot")));

            var currency = Obj("CurrencyAndXP", hud.transform);
            Set(game, "currencyAndXpContainer", currency);
            // The HUD's three counters, one per currency type, each with an Amount label.
            Currency("Credits", currency.transform, CurrencyText.CurrencyType.SoftCurrency);
            Currency("StarChartPieces", currency.transform, CurrencyText.CurrencyType.HardCurrency);
            Currency("Cargo", currency.transform, CurrencyText.CurrencyType.CargoHold);
            var xp = Add<XPBar>("XPBar", currency.transform);
            Set(xp, "levelText", Label("Level", xp.transform, ""));

            var gearContainer = Obj("GearDiagramContainer", hud.transform);
            var gears = Add<GearDiagram>("GearDiagram", gearContainer.transform);
            Set(gears, "gearText", Label("Gear", gears.transform, ""));
            // Four gears. Handle positions, colors and button sprites are each a list of four, one
            // entry per gear in the same order, with sprites loaded from UI/gear0 to UI/gear3.
            Set(gears, "handlePositions", Enumerable.Range(0, 4).Select(i => Obj("Gear" + i, gears.transform).AddComponent<RectTransform>()).ToList());
            Set(gears, "gearColors", new List<Color> { Color.white, Color.green, Color.blue, new Color(1, 0, 0.9f) });
            Set(gears, "gearButtonSprites", Enumerable.Range(0, 4).Select(i => Resources.Load<Sprite>("UI/gear" + i)).ToList());
            Set(game, "gearDiagram", gears);
            Set(game, "gearDiagramContainer", gearContainer);
            var speedometer = Add<Speedometer>("Speedometer", hud.transform);
            Set(speedometer, "speedText", Label("Speed", speedometer.transform, ""));
            Set(game, "speedometer", speedometer);
            var speedLimit = Add<SpeedLimitIcon>("SpeedLimitIcon", hud.transform);
            // Each speed-limit field gets a label named after the field with its first letter
            // capitalised: atmosphereLimited becomes AtmosphereLimited, with the text ATMOSPHERE
            // SPEED LIMIT.
            foreach (var (field, text) in new[] { ("atmosphereLimited", "ATMOSPHERE SPEED LIMIT"), ("limited", "SPEED LIMIT"), ("warpDisabled", "NO WARP") })
                Set(speedLimit, field, Label(char.ToUpper(field[0]) + field.Substring(1), speedLimit.transform, text).gameObject);
            Set(game, "speedLimitIcon", speedLimit);
            // The touch controls are built under the HUD, so they hide with it.
            Set(game, "touchControls", TouchControls(hud.transform));

            // The tutorial info HUD starts inactive under the HUD. Its help and continue buttons
            // are left unwired.
            var info = Add<FTUEInfoHUD>("FTUEInfoHUD", hud.transform, false);
            Set(info, "helpButton", Button("HelpButton", info.transform, "?"));
            Set(info, "continueButton", Button("ContinueButton", info.transform, "CONTINUE"));
            var objective = Obj("Objective", info.transform);
            Set(info, "objectiveTextContainer", objective);
            Set(info, "objectiveText", Label("ObjectiveText", objective.transform, ""));
            Set(game, "ftueInfoHUD", info);

            var messages = Obj("Messages", ui);
            Set(game, "messageContainer", messages);
            // The controller gets an empty Messages container and the message prefab.
            Set(game, "uiMessagePrefab", UIMessagePrefab());
            var discover = Add<DiscoverMessageController>("DiscoverMessageController", ui);
            // The discover message starts inactive. Its CanvasGroup is added before the
            // canvasGroup field is set from it.
            var discoverMessage = Add<DiscoverMessage>("DiscoverMessage", discover.transform, false);
            discoverMessage.gameObject.AddComponent<CanvasGroup>();
            var discoverContainer = Obj("Container", discoverMessage.transform);
            Set(discoverMessage, "messageContainer", discoverContainer);
            Set(discoverMessage, "nameText", Label("Name", discoverContainer.transform, ""));
            Set(discoverMessage, "rewardText", Label("Reward", discoverContainer.transform, ""));
            Set(discoverMessage, "canvasGroup", discoverMessage.GetComponent<CanvasGroup>());
            Set(discover, "discoverMessage", discoverMessage);
            // The HUD's group is the only entry in canvasesToFadeOutWhenShowingMessage.
            Set(discover, "canvasesToFadeOutWhenShowingMessage", new List<CanvasGroup> { hudGroup });
            Set(game, "discoverMessageController", discover);
            var achievements = Add<AchievementUnlockMessageController>("AchievementUnlockMessageController", ui);
            var unlock = Add<AchievementUnlockMessage>("AchievementUnlockMessage", achievements.transform, false);
            Set(unlock, "achievementTitle", Label("Title", unlock.transform, ""));
            Set(unlock, "achievementDescription", Label("Description", unlock.transform, ""));
            // No click sound: the game sets its action before the first Show wakes it, so a ButtonSFX would sound twice.
            Set(unlock, "button", SilentButton("ShowButton", unlock.transform, "VIEW"));
            // The unlock overlay clip lasts 4 seconds and has no animation event.
            Set(unlock, "animator", Animator(unlock.gameObject, null, "AchievementUnlockOverlay@Unlock", 4f, null));
            Set(achievements, "unlockMessage", unlock);
            Set(game, "achievementUnlockMessageController", achievements);
            var waypoint = Add<FTUEWaypointUIController>("FTUEWaypointUIController", ui);
            // The waypoint arrow is an inactive Text reading "->", which Screen prints whenever it
            // is active.
            var waypointArrow = Add<Text>("WaypointArrow", waypoint.transform, false);
            waypointArrow.text = "->";
            Set(waypoint, "uiArrow", waypointArrow.transform);
            Set(game, "ftueWaypointUIController", waypoint);

            // Subviews and the exception list are built after the HUD, so they come later among
            // the canvas's children.
            Subviews(subviews, ui);
            ExceptionList(ui);
            // The overlay and flash are added last, so they are the canvas's last children and are
            // drawn over everything before them.
            var overlay = Add<Image>("FadeInOverlay", ui);
            overlay.gameObject.AddComponent<OverlayAnimator>();
            Animator(overlay.gameObject, null, "FadeIn", 1f, "AnimationFinished");
            var flash = Add<Image>("EntryFlash", ui);
            flash.gameObject.AddComponent<SimpleDisableOnFinishAnimator>();
            // The flash clip lasts 0.5 seconds and raises Disable as its animation event.
            Animator(flash.gameObject, null, "Flash", 0.5f, "Disable");
            return game;
        }

        /// <summary>
        /// The first child's Text, which is the label that SceneKit.Button and SilentButton create
        /// as the first child.
        /// </summary>
        static Text LabelOf(Button button) { return button.transform.Cast<Transform>().First().GetComponent<Text>(); }

        static Button Inactive(Button button) { button.gameObject.SetActive(false); return button; }

        static void Currency(string name, Transform parent, CurrencyText.CurrencyType type)
        {
            var text = Add<CurrencyText>(name, parent);
            // The Amount label becomes the text field, and the currency type is set by name.
            Set(text, "text", Label("Amount", text.transform, ""));
            Set(text, "currencyType", type);
        }

        static UIMessage UIMessagePrefab()
        {
            var message = Add<Text>("UIMessage");
            message.gameObject.AddComponent<CanvasGroup>();
            // The message prefab is a Text with a CanvasGroup and a UIMessage. The caller stores
            // the value Engine.Prefab returns.
            return Engine.Prefab(message.gameObject.AddComponent<UIMessage>());
        }

        static CelestialBodyTargetDiamond TargetDiamondPrefab()
        {
            var diamond = Add<CelestialBodyTargetDiamond>("TargetDiamond");
            var name = Label("Name", diamond.transform, "");
            Set(diamond, "nameText", name);
            Set(diamond, "distanceText", Label("Distance", diamond.transform, ""));
            // Under the name: the autopilot button shows with the name, on the targeted diamond only.
            Set(diamond, "autopilotButton", Button("AutopilotButton", name.transform, "AUTOPILOT"));
            var arrow = Add<FTUEWaypointArrow>("FTUEArrow", diamond.transform);
            // The tutorial arrow is set to show during the GearsAndWarp and Landing states.
            Set(arrow, "showDuringState", new List<FTUEState> { FTUEState.GearsAndWarp, FTUEState.Landing });
            Set(arrow, "arrow", Label("Arrow", arrow.transform, "V").gameObject);
            Set(diamond, "ftueArrow", Fill(arrow));
            // The arrow is filled first, then the diamond, whose ftueArrow field is already set
            // and stays as it is.
            return Engine.Prefab(Fill(diamond));
        }

        /// <summary>A button whose press, release, enter and exit the game listens to (thrust, brake, roll).</summary>
        static HoldableButton Holdable(string name, Transform parent, string label)
        {
            // Unlike HoldButton, this goes through Button, so it also gets the click sound, and it
            // listens to enter and exit as well as down and up.
            var button = Button(name, parent, label);
            Trigger(button.gameObject, EventTriggerType.PointerDown, EventTriggerType.PointerUp, EventTriggerType.PointerEnter, EventTriggerType.PointerExit);
            var holdable = button.gameObject.AddComponent<HoldableButton>();
            // raycastGraphic is the Image that SilentButton added as the target graphic.
            Set(holdable, "raycastGraphic", button.GetComponent<Image>());
            return holdable;
        }

        static TouchControls TouchControls(Transform parent)
        {
            var controls = Add<TouchControls>("TouchControls", parent);
            Set(controls, "canvasGroup", controls.gameObject.AddComponent<CanvasGroup>());
            // One animator with two clips, each 0.5 seconds: the trigger EnableAutopilot plays
            // TouchControls@Hide, and DisableAutopilot plays TouchControls@Show.
            var animator = Animator(controls.gameObject, "EnableAutopilot", "TouchControls@Hide", 0.5f, null);
            Engine.AddClip(animator, "DisableAutopilot", "TouchControls@Show", 0.5f, null);
            Set(controls, "animator", animator);
            // The cancelled text starts inactive. Its Show clip lasts 1.5 seconds and raises Hide.
            var cancelled = Add<TargetCancelledTextAnimator>("TargetCancelledText", controls.transform, false);
            Label("Text", cancelled.transform, "TARGET CANCELLED");
            Set(cancelled, "animator", Animator(cancelled.gameObject, null, "TargetCancelled@Show", 1.5f, "Hide"));
            Set(controls, "targetCancelledTextAnimator", cancelled);
            var joystick = Add<TouchJoystick>("TouchJoystick", controls.transform);
            // The joystick area is 300 by 300, gets pointer down and up entries, and is then
            // filled.
            joystick.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
            Trigger(joystick.gameObject, EventTriggerType.PointerDown, EventTriggerType.PointerUp);
            Set(controls, "touchJoystick", Fill(joystick));
            // Five holdable buttons stored in thrustPos, thrustNeg, brake, rollPos and rollNeg.
            // The gear shift is a plain button left unwired.
            Set(controls, "thrustPos", Holdable("ThrustButton", controls.transform, "THRUST"));
            Set(controls, "thrustNeg", Holdable("ReverseButton", controls.transform, "REVERSE"));
            Set(controls, "brake", Holdable("BrakeButton", controls.transform, "BRAKE"));
            Set(controls, "rollPos", Holdable("RollRightButton", controls.transform, "ROLL >"));
            Set(controls, "rollNeg", Holdable("RollLeftButton", controls.transform, "< ROLL"));
            Set(controls, "gearShift", Button("GearShiftButton", controls.transform, "GEAR"));
            return controls;
        }

        static void ExceptionList(Transform ui)
        {
            var list = Add<ExceptionListView>("ExceptionListView", ui);
            // The exceptions button calls ClickExceptionButton on the list view.
            var button = Button("ExceptionButton", list.transform, "EXCEPTIONS", list, "ClickExceptionButton");
            var view = Obj("ExceptionView", list.transform);
            // The exception entry prefab is made at the scene root, outside the canvas, with an
            // InputField as its exceptionText.
            var prefab = Add<ExceptionView>("Exception");
            Set(prefab, "exceptionText", prefab.gameObject.AddComponent<InputField>());
            Set(list, "prefab", Engine.Prefab(prefab));
            Set(list, "button", button.gameObject);
            Set(list, "view", view);
            Set(list, "exceptionContainer", Obj("Container", view.transform).transform);
        }

        // ---- subviews and modals -------------------------------------------------------------------

        /// <summary>A subview, closed, with its canvas and its content.</summary>
        static T View<T>(string name, Transform parent, bool hideHUD = true) where T : SubView
        {
            // Each subview starts inactive, with its own Canvas and a Content child as its
            // hideable content. hideHUD is written to hideHUDWhileOpen and is false for the
            // modals.
            var view = Add<T>(name, parent, false);
            Set(view, "canvas", view.gameObject.AddComponent<Canvas>());
            Set(view, "hideableContent", Obj("Content", view.transform));
            Set(view, "hideHUDWhileOpen", hideHUD);
            return view;
        }

        /// <summary>
        /// Reads back the Content object that View stored, so buttons can be built inside it.
        /// </summary>
        static Transform Content(SubView view) { return Get<GameObject>(view, "hideableContent").transform; }

        static void Subviews(SubviewController subviews, Transform ui)
        {
            var menu = View<MenuView>("MenuView", ui);
            var m = Content(menu);
            Button("CloseButton", m, "CLOSE", subviews, "CloseMenuView");
            Button("StarChartButton", m, "STAR CHART", subviews, "ShowStarChartView");
            Button("InventoryButton", m, "INVENTORY", subviews, "ShowInventoryView");
            Set(menu, "shipButtonImage", Button("ShipsButton", m, "SHIPS", subviews, "ShowEquipmentView").GetComponent<Image>());
            // ShowAchievementView is wired with one extra argument, an empty string.
            var achievementsButton = Button("AchievementsButton", m, "ACHIEVEMENTS", subviews, "ShowAchievementView", "");
            // The progression slider is a child of the achievements button, so Screen prints its
            // bar under that button's line.
            Set(menu, "achievementsButtonProgression", Add<Slider>("Progression", achievementsButton.transform));
            Button("HelpButton", m, "HELP", subviews, "ShowHelpView");
            Button("SettingsButton", m, "SETTINGS", subviews, "ShowSettingsView");
            Button("SaveAndExitButton", m, "SAVE AND EXIT", subviews, "CloseMenuViewAndSaveAndExitToTitle");
            // The debug button is stored as a GameObject in debugButton.
            Set(menu, "debugButton", Button("DebugButton", m, "DEBUG", subviews, "ShowDebugModal").gameObject);
            Set(subviews, "menuView", menu);

            var trade = View<TradeView>("TradeView", ui);
            var t = Content(trade);
            // Leave and menu buttons are stored as GameObjects in closeButtonObj and
            // menuButtonObj.
            Set(trade, "closeButtonObj", Button("CloseButton", t, "LEAVE", subviews, "CloseTradeView").gameObject);
            Set(trade, "menuButtonObj", Button("MenuButton", t, "MENU", subviews, "ShowMenuView").gameObject);
            Set(trade, "ftueHelpButton", Button("FTUEHelpButton", t, "?"));
            // Six labels named after their fields with the first letter capitalised (nameText
            // becomes NameText), all placed directly in the content.
            foreach (var name in new[] { "nameText", "nameTextUninhabited", "descriptionTextUninhabited", "descriptionText", "flavorText", "interactingText" })
                Set(trade, name, Label(char.ToUpper(name[0]) + name.Substring(1), t, ""));
            // The alignment shows with the uninhabited layout's name.
            Set(trade, "alignmentTextUninhabited", Label("AlignmentTextUninhabited", Get<Text>(trade, "nameTextUninhabited").transform, ""));
            Set(trade, "flavorImage", Add<Image>("FlavorImage", t));
            Set(trade, "nothingToTrade", Label("NothingToTrade", t, "NOTHING TO TRADE").gameObject);
            var tradeCurrency = Obj("Currency", t);
            // The trade view's counters use the WithLabel currency types and share one Currency
            // object, which is stored as currencyText.
            Currency("Credits", tradeCurrency.transform, CurrencyText.CurrencyType.SoftCurrencyWithLabel);
            Currency("Cargo", tradeCurrency.transform, CurrencyText.CurrencyType.CargoHoldWithLabel);
            Set(trade, "currencyText", tradeCurrency);
            var tabs = Obj("BuySellTabs", t);
            Set(trade, "buySellTabsContainer", tabs);
            // Two tab groups: buy and sell for the default layout, and buy, sell and enchant for
            // the enchant layout. Both groups contain objects named BuyTab and SellTab, so Find
            // needs a path or a number to tell them apart.
            Set(trade, "defaultViewBuyButton", Tab("BuyTab", tabs.transform, "BUY"));
            Set(trade, "defaultViewSellButton", Tab("SellTab", tabs.transform, "SELL"));
            var enchantTabs = Obj("BuySellEnchantTabs", t);
            Set(trade, "buySellEnchantTabsContainer", enchantTabs);
            Set(trade, "enchantViewBuyButton", Tab("BuyTab", enchantTabs.transform, "BUY"));
            Set(trade, "enchantViewSellButton", Tab("SellTab", enchantTabs.transform, "SELL"));
            Set(trade, "enchantButton", Tab("EnchantTab", enchantTabs.transform, "ENCHANT"));
            Set(trade, "scavengeTabOutline", Label("ScavengeTab", t, "SCAVENGE").gameObject);
            // Two lists of three rows each, six ViewItems in all.
            ItemLists(trade, t, 2, 3);
            Set(subviews, "tradeView", trade);

            var inventory = View<InventoryView>("InventoryView", ui);
            Pages(inventory, subviews, "CloseInventoryView");
            ItemLists(inventory, Content(inventory), 2, 3);
            Set(subviews, "inventoryView", inventory);
            var equipment = View<EquipmentView>("EquipmentView", ui);
            Pages(equipment, subviews, "CloseEquipmentView");
            // Equipment has two lists of two rows and also holds the menu view.
            ItemLists(equipment, Content(equipment), 2, 2);
            Set(equipment, "menuView", menu);
            // Labels and icons are named after their fields with the first letter capitalised, all
            // placed directly in the equipment content.
            foreach (var name in new[] { "equippedShipTitle", "equippedShipDescription", "equippedShipThrustMultiplier", "equippedShipBrakeMultiplier", "equippedShipCargoCapacity" })
                Set(equipment, name, Label(char.ToUpper(name[0]) + name.Substring(1), Content(equipment), ""));
            foreach (var name in new[] { "equippedShipIcon", "equippedShipClassIcon" })
                Set(equipment, name, Add<Image>(char.ToUpper(name[0]) + name.Substring(1), Content(equipment)));
            Set(subviews, "equipmentView", equipment);

            var achievements = View<AchievementView>("AchievementView", ui);
            var a = Content(achievements);
            Pages(achievements, subviews, "CloseAchievementView");
            Set(achievements, "pageNumberText", Label("PageNumber", a, ""));
            Set(achievements, "completionText", Label("Completion", a, ""));
            // Two lists with a capacity of 3, matching the three entries built in each list below.
            var achievementLists = Enumerable.Range(0, 2).Select(i => Add<VerticalLayoutGroup>("List" + i, a)).ToList();
            Set(achievements, "achievementLists", achievementLists);
            Set(achievements, "achievementListCapacity", 3);
            // viewAchievements holds every entry of List0 followed by List1, six entries in all.
            Set(achievements, "viewAchievements", achievementLists.SelectMany(list => Enumerable.Range(0, 3).Select(i =>
            {
                var entry = Add<ViewAchievement>("Achievement" + i, list.transform);
                Set(entry, "nameText", Label("Name", entry.transform, ""));
                Set(entry, "descriptionText", Label("Description", entry.transform, ""));
                var progression = Obj("Progression", entry.transform);
                Set(entry, "progressionSliderContainer", progression);
                Set(entry, "progressionText", Label("Text", progression.transform, ""));
                Set(entry, "progressionSlider", Add<Slider>("Bar", progression.transform));
                Set(entry, "lockedOverlay", Label("Locked", entry.transform, "LOCKED").gameObject);
                Set(entry, "completedIcon", Label("Completed", entry.transform, "COMPLETED").gameObject);
                // The focus label starts inactive and has its own animator, a 1.5-second clip with
                // no event.
                var focus = Label("Focus", entry.transform, "FOCUS").gameObject;
                focus.SetActive(false);
                Set(entry, "focusGraphic", focus);
                Set(entry, "focusGraphicAnimator", Animator(focus, null, "AchievementViewFocus@Focus", 1.5f, null));
                return entry;
            })).ToList());
            Set(subviews, "achievementView", achievements);

            var help = View<HelpView>("HelpView", ui);
            Button("CloseButton", Content(help), "CLOSE", subviews, "CloseHelpView");
            foreach (var page in new[] { "movement", "movement2", "movementLanding", "movementTrading", "movementShipsAndExploration" })
            {
                // MOVEMENT and MOVEMENT 2 are written out. The other labels drop the first eight
                // letters, "movement", and are upper-cased, so movementLanding gives LANDING and
                // movementShipsAndExploration gives SHIPSANDEXPLORATION.
                var button = Button(page + "Button", Content(help), page == "movement" ? "MOVEMENT" : page == "movement2" ? "MOVEMENT 2" : page.Substring(8).ToUpper());
                var tab = button.gameObject.AddComponent<SimpleTabButton>();
                Set(tab, "button", button);
                Set(tab, "selectedLook", Label("Selected", button.transform, "(SELECTED)").gameObject);
                // Field names are the page name plus Button or Page: movementLandingButton holds
                // the tab and movementLandingPage holds the page label.
                Set(help, page + "Button", tab);
                Set(help, page + "Page", Label(page + "Page", Content(help), "Help: " + page).gameObject);
            }
            Set(subviews, "helpView", help);

            Set(subviews, "starChartView", StarChart(subviews, ui));
            Set(subviews, "ftueView", FTUE(ui));

            // The solar system UI gets its own settings and confirmation prefabs, made fresh by
            // the same builders that Title uses.
            Set(subviews, "instantiatedSettingsViewContainer", Obj("SettingsViewContainer", ui, false));
            Set(subviews, "settingsViewPrefab", SettingsViewPrefab());
            Set(subviews, "instantiatedConfirmationModalContainer", Obj("ConfirmationModalContainer", ui, false));
            Set(subviews, "confirmationModalPrefab", ConfirmationModalPrefab());
            // The back-button modal is a modal, so the HUD stays visible while it is open.
            var back = View<BackButtonModal>("BackButtonModal", ui, false);
            Set(back, "title", Label("Title", Content(back), ""));
            Set(back, "message", Label("Message", Content(back), ""));
            Set(back, "confirmButton", Button("ConfirmButton", Content(back), "CONFIRM"));
            Set(back, "cancelButtons", new List<Button> { Button("CancelButton", Content(back), "CANCEL") });
            Set(subviews, "backButtonModal", back);

            var levelUp = View<LevelUpModal>("LevelUpModal", ui, false);
            Button("CloseButton", Content(levelUp), "OK", subviews, "CloseLevelUpModal");
            Set(subviews, "levelUpModal", levelUp);
            var generic = View<GenericModal>("GenericModal", ui, false);
            Button("CloseButton", Content(generic), "OK", subviews, "CloseGenericModal");
            Set(subviews, "genericModal", generic);
            var debug = View<DebugModal>("DebugModal", ui);
            // One button per public instance method declared on DebugModal, with property
            // accessors excluded, each wired to the method of the same name.
            foreach (var method in typeof(DebugModal).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(x => !x.IsSpecialName))
                Button(method.Name + "Button", Content(debug), method.Name, debug, method.Name);
            Button("SaveButton", Content(debug), "SAVE", subviews, "CloseDebugViewAndSave");
            Button("CloseButton", Content(debug), "CLOSE", subviews, "CloseDebugModal");
            Set(subviews, "debugModal", debug);
        }

        static DecoratedTabButton Tab(string name, Transform parent, string label)
        {
            var button = Button(name, parent, label);
            var tab = button.gameObject.AddComponent<DecoratedTabButton>();
            // A tab is its own single button, plus Selected and Unselected children, each the only
            // entry in its list.
            Set(tab, "buttons", new List<Button> { button });
            Set(tab, "selectedViewObjects", new List<GameObject> { Obj("Selected", tab.transform) });
            Set(tab, "unselectedViewObjects", new List<GameObject> { Obj("Unselected", tab.transform) });
            return tab;
        }

        static void Pages(SubView view, SubviewController subviews, string close)
        {
            // Close calls the given subview controller method. Next and previous call the view's
            // own page methods and are stored as fields.
            Button("CloseButton", Content(view), "CLOSE", subviews, close);
            Set(view, "nextPageButton", Button("NextPageButton", Content(view), ">", view, "GoToNextPage"));
            Set(view, "prevPageButton", Button("PrevPageButton", Content(view), "<", view, "GoToPrevPage"));
        }

        /// <summary>Lists of store rows: lists x capacity rows, each with its amount pickers.</summary>
        static void ItemLists(SubView view, Transform parent, int lists, int capacity)
        {
            // Lists are named ItemList0 and up, with rows Item0 and up in each. Two lists of
            // capacity 3 give ItemList0/Item0..Item2 and ItemList1/Item0..Item2, six rows in
            // viewItems with list 0 first.
            var groups = Enumerable.Range(0, lists).Select(i => Add<VerticalLayoutGroup>("ItemList" + i, parent)).ToList();
            Set(view, "itemLists", groups);
            // Only the inventory view gets an itemListCapacity field.
            if (view is InventoryView) Set(view, "itemListCapacity", capacity);
            Set(view, "viewItems", groups.SelectMany(list => Enumerable.Range(0, capacity).Select(i => Row("Item" + i, list.transform))).ToList());
        }

        static ViewItem Row(string name, Transform parent)
        {
            var row = Add<ViewItem>(name, parent);
            foreach (var text in new[] { "nameText", "descriptionText", "quantityText" })
                Set(row, text, Label(char.ToUpper(text[0]) + text.Substring(1), row.transform, ""));
            Set(row, "incrButton", HoldButton("IncrButton", row.transform, "+"));
            Set(row, "decrButton", HoldButton("DecrButton", row.transform, "-"));
            // Each action button holds its own price (or count) and its icon.
            foreach (var (button, price) in new[] { ("genericAndSellButton", ""), ("buyButton", "Buy"), ("enchantButton", "Enchant") })
            {
                // The objects are named GenericAndSellButton, BuyButton and EnchantButton. Only
                // the enchant button has a word on it.
                var b = SilentButton(char.ToUpper(button[0]) + button.Substring(1), row.transform, button == "enchantButton" ? "ENCHANT" : "");
                Set(row, button, b);
                // The generic and buy buttons' own labels are stored as genericAndSellButtonText
                // and buyButtonText. The enchant button's label is not stored.
                if (button != "enchantButton") Set(row, button + "Text", LabelOf(b));
                // Price fields take the suffix for each button: priceText and priceIcon for the
                // generic button, then priceTextBuy, priceIconBuy, priceTextEnchant and
                // priceIconEnchant.
                Set(row, "priceText" + price, Label("PriceText", b.transform, ""));
                Set(row, "priceIcon" + price, Add<Image>("PriceIcon", b.transform));
            }
            return row;
        }

        static FTUEView FTUE(Transform ui)
        {
            var view = View<FTUEView>("FTUEView", ui);
            var content = Content(view);
            var pages = new List<FTUEViewContent>();
            // One page per tutorial state except Done, in enum order, each named after its state,
            // such as WelcomePage.
            foreach (FTUEState state in Enum.GetValues(typeof(FTUEState)))
            {
                if (state == FTUEState.Done) continue;
                var page = Add<FTUEViewContent>(state + "Page", content);
                Label("Text", page.transform, "Tutorial: " + state);
                Set(page, "ftueState", state);
                // The Welcome page's continue text is LET'S GO, and every other page's is
                // CONTINUE.
                Set(page, "continueButtonText", state == FTUEState.Welcome ? "LET'S GO" : "CONTINUE");
                pages.Add(page);
            }
            Set(view, "contentPages", pages);
            // The continue button's label starts blank. ButtonWithLabel gets the button and that
            // label Text.
            var b = Button("ContinueButton", content, "");
            var button = b.gameObject.AddComponent<ButtonWithLabel>();
            Set(button, "button", b);
            Set(button, "label", LabelOf(b));
            Set(view, "continueButton", button);
            return view;
        }

        static StarChartView StarChart(SubviewController subviews, Transform ui)
        {
            var view = View<StarChartView>("StarChartView", ui);
            var content = Content(view);
            Button("CloseButton", content, "CLOSE", subviews, "CloseStarChartView");
            // LOCAL, SYSTEM and GALAXY tabs, one for each chart.
            Set(view, "localChartButton", Tab("LocalTab", content, "LOCAL"));
            Set(view, "systemChartButton", Tab("SystemTab", content, "SYSTEM"));
            Set(view, "galaxyChartButton", Tab("GalaxyTab", content, "GALAXY"));
            // The chart icon prefab is built at the scene root, outside the canvas.
            var iconPrefab = Add<DynamicStarChartIcon>("ChartIcon");
            var largeButton = Button("LargeButton", iconPrefab.transform, "");
            var iconButton = Button("IconButton", iconPrefab.transform, "");
            // The large button is a touch area round the icon, drawn by the icon itself (made first, so screen names the icon on its line).
            largeButton.targetGraphic = iconButton.GetComponent<Image>();
            Set(iconPrefab, "largeButton", largeButton);
            Set(iconPrefab, "iconButton", iconButton);
            // The icon field holds the icon button's Image, the same graphic the large button
            // draws with.
            Set(iconPrefab, "icon", iconButton.GetComponent<Image>());
            var selected = Obj("Selected", iconPrefab.transform);
            Set(iconPrefab, "selectedIconContainer", selected);
            Set(iconPrefab, "selectedIcon", Add<Image>("SelectedIcon", selected.transform));
            // The two target sprites are loaded for discovered and undiscovered bodies, as the
            // field names say.
            Set(iconPrefab, "discoveredTargetSprite", Resources.Load<Sprite>("UI/chart-selected"));
            Set(iconPrefab, "undiscoveredTargetSprite", Resources.Load<Sprite>("UI/chart-selected-undiscovered"));
            var arrow = Add<FTUEWaypointArrow>("FTUEArrow", iconPrefab.transform);
            Set(arrow, "showDuringState", new List<FTUEState> { FTUEState.GearsAndWarp, FTUEState.Landing });
            var arrowImage = Add<Image>("Arrow", arrow.transform);
            arrowImage.sprite = Resources.Load<Sprite>("UI/ftue-arrow");
            Set(arrow, "arrow", arrowImage.gameObject);
            Set(iconPrefab, "ftueArrow", arrow);
            Engine.Prefab(Fill(iconPrefab));
            foreach (var chartName in new[] { "localChart", "systemChart" })
            {
                // Active in the scene (the view hides its charts on opening), so the axis button wakes before the game wires it.
                var chart = Add<DynamicStarChart>(chartName, content);
                // Both charts are given the iconPrefab component built above.
                Set(chart, "dynamicIconPrefab", iconPrefab);
                var icons = Obj("Icons", chart.transform).AddComponent<RectTransform>();
                // The icons container is 800 by 800.
                icons.sizeDelta = new Vector2(800, 800);
                Set(chart, "iconsContainer", icons);
                Set(chart, "chartTitleText", Label("Title", chart.transform, ""));
                var toggleButton = Button("AxisToggle", chart.transform, "AXIS");
                var toggle = toggleButton.gameObject.AddComponent<DynamicStarChartAxisToggleButton>();
                Set(toggle, "button", toggleButton);
                // The axis toggle has two clips of 0.3 seconds: ToTopDown plays Axis@TopDown, and
                // ToSideView plays Axis@SideView.
                var animator = Animator(toggle.gameObject, "ToTopDown", "Axis@TopDown", 0.3f, null);
                Engine.AddClip(animator, "ToSideView", "Axis@SideView", 0.3f, null);
                Set(toggle, "animator", animator);
                Set(chart, "axisToggleButton", toggle);
                // The info pane starts inactive. Its target and autopilot buttons are left
                // unwired.
                var infoPane = Add<DynamicChartInfoPane>("InfoPane", chart.transform, false);
                Set(infoPane, "targetName", Label("Name", infoPane.transform, ""));
                Set(infoPane, "targetDescription", Label("Description", infoPane.transform, ""));
                Set(infoPane, "targetButton", Button("TargetButton", infoPane.transform, "TARGET"));
                Set(infoPane, "autopilotButton", Button("AutopilotButton", infoPane.transform, "AUTOPILOT"));
                var unable = Obj("UnableToTarget", infoPane.transform);
                Set(infoPane, "unableToTargetMessageContainer", unable);
                Set(infoPane, "unableToTargetMessageText", Label("Message", unable.transform, ""));
                Set(chart, "infoPane", infoPane);
                Set(view, chartName, chart);
            }
            // The galaxy chart starts inactive. Its dotted line uses UI/dotted-line, with an Enter
            // clip of 0.5 seconds.
            var galaxy = Add<GalaxyStarChart>("galaxyChart", content, false);
            var line = Add<StarChartDottedLine>("DottedLine", galaxy.transform, false);
            line.gameObject.AddComponent<RectTransform>();
            line.gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("UI/dotted-line");
            Set(line, "animator", Animator(line.gameObject, "Enter", "DottedLine@Enter", 0.5f, null));
            Set(galaxy, "dottedLine", line);
            Set(galaxy, "systems", new[] { "SolarSystem1", "SolarSystem2", "SolarSystem3" }.Select((system, i) =>
            {
                // Each system button is named after its scene, such as SolarSystem2, and labelled
                // with the upper-cased Name from SolarSystemDataTable.Get.
                var button = Button(system, galaxy.transform, SolarSystemDataTable.Get(system).Name.ToUpper());
                // Buttons are 300 apart from x = -300, with the middle one raised by 100: (-300,
                // 0), (0, 100) and (300, 0).
                button.transform.localPosition = new Vector3(-300 + 300 * i, 100 * (i % 2), 0);
                var entry = button.gameObject.AddComponent<GalaxyChartSystem>();
                Set(entry, "chart", galaxy);
                Set(entry, "systemRef", system);
                Set(entry, "button", button);
                // The ship and selected icons start inactive.
                Set(entry, "shipIcon", Add<Image>("ShipIcon", entry.transform, false));
                Set(entry, "selectedIcon", Add<Image>("SelectedIcon", entry.transform, false));
                Set(entry, "discoveredTargetSprite", Resources.Load<Sprite>("UI/galaxy-selected"));
                Set(entry, "undiscoveredTargetSprite", Resources.Load<Sprite>("UI/galaxy-selected-undiscovered"));
                return entry;
            }).ToList());
            Set(galaxy, "currentShipIcon", Add<Image>("CurrentShip", galaxy.transform));
            Set(galaxy, "currentShipClassIcon", Add<Image>("CurrentShipClass", galaxy.transform));
            // The galaxy info pane starts inactive, as a sibling of the charts.
            var pane = Add<GalaxyChartInfoPane>("GalaxyInfoPane", content, false);
            Set(pane, "systemName", Label("SystemName", pane.transform, ""));
            Set(pane, "youAreHereContainer", Label("YouAreHere", pane.transform, "YOU ARE HERE").gameObject);
            var requirements = Obj("Requirements", pane.transform);
            Label("Text", requirements.transform, "SHIP CLASS REQUIRED");
            Set(pane, "unlockRequirementsContainer", requirements);
            Set(pane, "requiredClassIcon", Add<Image>("ClassIcon", requirements.transform));
            // Warning and Checkmark icons use the sprites UI/warning and UI/checkmark, stored in
            // unlockRequirementsWarningIcon and unlockRequirementsCheckmarkIcon.
            foreach (var mark in new[] { "Warning", "Checkmark" })
            {
                var icon = Add<Image>(mark, requirements.transform);
                icon.sprite = Resources.Load<Sprite>("UI/" + mark.ToLower());
                Set(pane, "unlockRequirements" + mark + "Icon", icon.gameObject);
            }
            var cooldown = Obj("Cooldown", pane.transform);
            Set(pane, "cooldownInfoContainer", cooldown);
            Set(pane, "cooldownText", Label("Text", cooldown.transform, ""));
            // The action button has no words of its own. It holds both a WARP label and an UNLOCK
            // group with its cost label.
            var action = Button("ActionButton", pane.transform, "");
            Set(pane, "actionButton", action);
            Set(pane, "actionButtonWarpText", Label("Warp", action.transform, "WARP").gameObject);
            var unlockText = Obj("Unlock", action.transform);
            Label("Text", unlockText.transform, "UNLOCK");
            Set(pane, "actionButtonUnlockTextContainer", unlockText);
            Set(pane, "actionButtonUnlockCost", Label("Cost", unlockText.transform, ""));
            var jump = Add<SimpleOnCompleteAnimator>("JumpAnimation", pane.transform);
            // The jump trigger begin plays Jump@Begin for 2 seconds and raises Complete.
            Set(jump, "animator", Animator(jump.gameObject, "begin", "Jump@Begin", 2f, "Complete"));
            Set(pane, "jumpAnimator", jump);
            Set(galaxy, "infoPane", pane);
            Set(view, "galaxyChart", galaxy);
            return view;
        }

        // ---- bodies ----------------------------------------------------------------------------------

        static readonly MethodInfo Normalize = typeof(StarChartIconComputationHelper).GetMethods(BindingFlags.NonPublic | BindingFlags.Static)
            .First(m => m.Name == "GetNormalized2DPosition" && m.GetParameters().Length == 5);

        static void Bodies(Body[] table)
        {
            // made maps each row's name to its body. containers maps each planet or uninhabited
            // body's name to its Locality object.
            var made = new Dictionary<string, CelestialBody>();
            var containers = new Dictionary<string, GameObject>();
            var star = table.First(b => b.Kind == Kind.Star);
            // Set when the star's row is reached, and every later row lists it as its star. Each
            // table puts its star first.
            GameObject starObject = null;
            // One always-active root: the floating origin moves root objects only, and the tutorial deactivates bodies.
            var root = Obj("Bodies").transform;
            // First pass, in table order: place each body, then set its physical values, messages,
            // lighting and trader.
            foreach (var b in table)
            {
                GameObject go;
                if (b.Planet != null)
                {
                    // A moon goes inside its planet's Locality, so its planet's row must come
                    // first. Kipu at (2000, 0, 1500) inside Taranis Locality at (1040518, 0,
                    // -605682) ends up at (1042518, 0, -604182).
                    go = Obj(b.Name, containers[b.Planet].transform);
                    go.transform.localPosition = b.Position;
                }
                else if (b.Kind == Kind.Planet || b.Kind == Kind.Uninhabited)
                {
                    // Planets and uninhabited bodies sit at the origin of a Locality container
                    // placed at their position.
                    var container = Obj(b.Name + " Locality", root);
                    container.transform.position = b.Position;
                    containers[b.Name] = container;
                    go = Obj(b.Name, container.transform);
                }
                else
                {
                    // Stars and artifacts are direct children of the root, at their world
                    // position.
                    go = Obj(b.Name, root);
                    go.transform.position = b.Position;
                }
                var p = Physical[b.Kind];
                // Stars get a plain CelestialBody, and every other kind gets a LitCelestialBody,
                // which takes the star lights set below.
                var body = b.Kind == Kind.Star ? go.AddComponent<CelestialBody>() : go.AddComponent<LitCelestialBody>();
                var geometry = Obj("Geometry", go.transform);
                // The geometry is scaled by the kind's size: 400 for a planet, 8000 for a star.
                geometry.transform.localScale = Vector3.one * p[0];
                Set(body, "bodyGeometry", geometry);
                Set(body, "bodyName", b.Name);
                // reference is the name in lower case without spaces, so Old Satellite becomes
                // oldsatellite.
                Set(body, "reference", b.Name.ToLower().Replace(" ", ""));
                Set(body, "bodyDescription", b.Description);
                // Stars scan, artifacts dock and every other body lands.
                Set(body, "interactingText", b.Kind == Kind.Star ? CelestialBody.InteractingMessage.Scanning : b.Kind == Kind.Artifact ? CelestialBody.InteractingMessage.Docking : CelestialBody.InteractingMessage.Landing);
                // Artifacts get the artifact message. Any other body without a trader, such as
                // Eshu, is uninhabited, and the rest are friendly.
                Set(body, "targetedMessage", b.Kind == Kind.Artifact ? CelestialBody.TargetedMessage.Artifact : b.Trader == null ? CelestialBody.TargetedMessage.Uninhabited : CelestialBody.TargetedMessage.Friendly);
                Set(body, "isStar", b.Kind == Kind.Star);
                Set(body, "isPlanet", b.Kind == Kind.Planet || b.Kind == Kind.Uninhabited);
                Set(body, "isMoon", b.Kind == Kind.Moon);
                Set(body, "verySmallBody", b.Kind == Kind.Artifact);
                // Taken from the kind's Physical row. A moon gets interact 10, gravity 300, target
                // distance shown from 20 (twice interact), top speed 15 and mass 10.
                Set(body, "interactDistance", p[1]);
                Set(body, "gravityDistance", p[2]);
                Set(body, "showTargetDistance", p[1] * 2);
                Set(body, "topSpeedInAirspace", p[3]);
                Set(body, "mass", p[4]);
                // Artifacts are weak, moons regular, and stars, planets and uninhabited bodies
                // strong.
                Set(body, "targetDiamondEmphasis", b.Kind == Kind.Artifact ? CelestialBodyTargetDiamond.Emphasis.Weak : b.Kind == Kind.Moon ? CelestialBodyTargetDiamond.Emphasis.Regular : CelestialBodyTargetDiamond.Emphasis.Strong);
                // Only rows that name music get hasMusic and a music value.
                if (b.Music != null) { Set(body, "hasMusic", true); Set(body, "music", b.Music.Value); }
                // Only Kind.Planet gets an atmosphere, drag and the ion drive flag. Uninhabited
                // bodies, moons, artifacts and stars get none.
                if (b.Kind == Kind.Planet)
                {
                    var color = new Color(0.4f, 0.7f, 1f, 0.6f);
                    Set(body, "hasAtmosphereColor", true);
                    Set(body, "hasParticleAtmosphere", true);
                    Set(body, "showShipWingTrailsInAtmosphere", true);
                    Set(body, "atmosphereColor", color);
                    Set(body, "atmosphereDrag", 0.1f);
                    Set(body, "disableIonDriveInAtmosphere", true);
                    // The atmosphere renderer sits under Geometry, so it scales with the body. Its
                    // tint goes to _TintColor on a new material.
                    var atmosphere = Add<Renderer>("Atmosphere", geometry.transform);
                    atmosphere.material = new Material();
                    atmosphere.material.SetColor("_TintColor", color);
                    // The LOD manager lists the atmosphere and is set to disable it beyond 300000
                    // and on low graphics.
                    var lod = go.AddComponent<AtmosphereLODManager>();
                    Set(lod, "atmosphereRenderers", new List<Renderer> { atmosphere });
                    Set(lod, "disableWithDistance", true);
                    Set(lod, "distanceToDisableAt", 300000f);
                    Set(lod, "disableWithLowGraphics", true);
                }
                if (b.Kind == Kind.Star)
                {
                    starObject = go;
                    // The star gets a Glow child that carries FaceCamera.
                    Add<FaceCamera>("Glow", go.transform);
                }
                else
                {
                    // Every other body lists the star's object and gets its own StarLight child,
                    // with starLightDistance 4000000.
                    Set(body, "stars", new List<GameObject> { starObject });
                    Set(body, "starLights", new List<Light> { Add<Light>("StarLight", go.transform) });
                    Set(body, "starLightDistance", 4000000f);
                }
                if (b.Trader != null)
                {
                    // The row's trader type is added and cast to TradingEntity, so each trader
                    // type in a table must derive from it.
                    var trader = (TradingEntity)go.AddComponent(b.Trader);
                    // The trader's reference matches its body's, and its flavor image is loaded
                    // from Traders/ plus the body name.
                    Set(trader, "reference", b.Name.ToLower().Replace(" ", ""));
                    Set(trader, "associatedCelestialBody", body);
                    Set(trader, "flavorImage", Resources.Load<Sprite>("Traders/" + b.Name));
                    // Moon, wreckage and satellite traders are scavengable. Only the Eos trader
                    // enchants.
                    Set(trader, "scavengable", b.Trader == typeof(GenericMoonTrader) || b.Trader == typeof(FloatingWreckageTrader) || b.Trader == typeof(DecommissionedSatelliteTrader));
                    Set(trader, "enchants", b.Trader == typeof(EosTrader));
                    Set(body, "tradingEntity", trader);
                }
                made[b.Name] = body;
            }

            // The chart values the editor computes and stores with each descriptor.
            var positions = made.Values.Select(body => body.transform.position).ToList();
            // Star positions only. Both lists follow the dictionary's value order.
            var stars = made.Values.Where(body => body.IsStar).Select(body => body.transform.position).ToList();
            // Second pass: each descriptor's chart positions need every body's final world
            // position, so the descriptors wait until every row exists.
            foreach (var b in table)
            {
                var body = made[b.Name];
                var chart = body.gameObject.AddComponent<CelestialBodyChartDescriptor>();
                // World position, so a moon's includes its planet's Locality offset.
                var position = body.transform.position;
                Set(chart, "celestialBody", body);
                Set(chart, "celestialBodyPosition", position);
                // The same helper gives the top-down and side positions, with axis Z and then Y,
                // over all positions and star positions. The fifth argument is null.
                Set(chart, "normalizedTopDownPosition", Normalize.Invoke(null, new object[] { position, positions, stars, Utilities.Axis.Z, null }));
                Set(chart, "normalizedSideViewPosition", Normalize.Invoke(null, new object[] { position, positions, stars, Utilities.Axis.Y, null }));
                Set(chart, "icon", Resources.Load<Sprite>("Bodies/" + b.Name));
                Set(chart, "undiscoveredIcon", Resources.Load<Sprite>("Bodies/undiscovered"));
                // The chart shows the first line of the description: Taranis shows "A desert
                // planet where traders gather."
                Set(chart, "descriptionForChart", b.Description.Split('\n')[0]);
                // For a moon this is its planet, for a planet or uninhabited body it is its own
                // name (it has a Locality), and otherwise null. Only moons are typed
                // RelativeToPlanet.
                var planet = b.Planet ?? (containers.ContainsKey(b.Name) ? b.Name : null);
                if (b.Planet != null) Set(chart, "type", CelestialBodyChartDescriptor.Type.RelativeToPlanet);
                if (planet != null)
                {
                    // Moons and planets both record a Locality, a planet object and a scale-down
                    // factor of 0.8. For a planet these are its own Locality and itself.
                    Set(chart, "relativeToContainer", containers[planet]);
                    Set(chart, "relativeToPlanet", made[planet].gameObject);
                    Set(chart, "localChartScaleDownFactor", 0.8f);
                }
                Set(body, "chartDescriptor", chart);
            }
        }
    }
}
