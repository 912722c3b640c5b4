/*
 * Registers the LevelManager resource, the Title scene and then the solar system scenes, whose
 * registration lives in the other part of this partial class. Each scene is a method that Engine
 * is given to build it on load. Title builds the audio manager, the title controller and its menu,
 * the extras, credits and privacy views, and the settings and confirmation prefabs. Each builder
 * sets the fields whose references must be shared, then calls Fill or FillAll so that every other
 * serialized field gets an object of its own. The settings and confirmation prefab builders are
 * also used by the solar system UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static StarlaneHost.SceneKit;

namespace StarlaneHost
{
    /// <summary>The game's scenes and prefabs, as Unity's scene files would hold them.</summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            // LevelManager is a loose object registered as a resource under Prefabs/LevelManager,
            // not placed in any scene.
            var levelManager = new GameObject("LevelManager");
            levelManager.AddComponent<LevelManager>();
            Engine.RegisterResource("Prefabs/LevelManager", levelManager);
            // Registered as a method, so the title's objects are built when the scene is loaded,
            // not now.
            Engine.RegisterScene("Title", Title);
            // Its body, in the solar system part of Scenes, registers SolarSystem1 to
            // SolarSystem3.
            RegisterSolarSystems();
        }

        static partial void RegisterSolarSystems();

        /// <summary>The audio manager every scene holds, one audio source for each sound: music and the thrust loop loop, effects play once.</summary>
        static AudioManager Audio()
        {
            var audio = Add<AudioManager>("AudioManager");
            // Each private instance AudioSource field of AudioManager gets a child source named
            // after the field, with a clip, before any Fill could give it a bare component.
            foreach (var f in typeof(AudioManager).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                if (f.FieldType == typeof(AudioSource))
                {
                    var source = Add<AudioSource>(f.Name, audio.transform);
                    // Whether a source loops is decided by the field name: names ending in Music,
                    // and thrustLoop.
                    source.loop = f.Name.EndsWith("Music") || f.Name == "thrustLoop";
                    // Silent clips at 44100 samples a second in two channels, lasting 120 seconds
                    // for looping sources and 2 seconds for the rest. A music track is 44100 x 120
                    // = 5 292 000 samples long.
                    source.clip = AudioClip.Create(f.Name, 44100 * (source.loop ? 120 : 2), 2, 44100, false);
                    f.SetValue(audio, source);
                }
            return audio;
        }

        static Canvas Canvas(string name) { return Add<Canvas>(name); }

        static void Title()
        {
            // Each scene builds its own audio manager at its root.
            Audio();
            var canvas = Canvas("TitleCanvas").transform;
            // The controller sits at the scene root, outside the canvas, so it is filled
            // separately at the end.
            var title = Add<TitleController>("TitleController");
            var content = Obj("TitleContent", canvas);
            Set(title, "titleHideableContent", content);
            // The start button's label starts blank. Its first Text, the label that Button
            // created, is handed to the controller as startButtonText.
            Set(title, "startButtonText", Button("StartButton", content.transform, "", title, "LoadIntoGame").gameObject.GetComponentsInChildren<Text>()[0]);
            Button("SettingsButton", content.transform, "SETTINGS", title, "OpenSettingsView");
            Button("ExtrasButton", content.transform, "EXTRAS", title, "OpenExtrasModal");
            Button("QuitButton", content.transform, "QUIT", title, "Quit");
            Set(title, "footerText", Label("Footer", canvas, ""));

            // The extras, credits and privacy views start inactive. Each has a CLOSE button wired
            // to its own Close, and extras also reaches the title controller's methods.
            var extras = Add<ExtrasView>("ExtrasView", canvas, false);
            Button("CreditsButton", extras.transform, "CREDITS", extras, "OpenCreditsModal");
            Button("PrivacyButton", extras.transform, "PRIVACY", extras, "OpenPrivacyModal");
            Button("ContactButton", extras.transform, "CONTACT", title, "MailDeveloper");
            Button("StoreButton", extras.transform, "MORE GAMES", title, "OpenReactionLab2Link");
            Button("CloseButton", extras.transform, "CLOSE", extras, "Close");
            var credits = Add<CreditsView>("CreditsView", canvas, false);
            Button("CloseButton", credits.transform, "CLOSE", credits, "Close");
            var privacy = Add<PrivacyView>("PrivacyView", canvas, false);
            Button("CloseButton", privacy.transform, "CLOSE", privacy, "Close");
            // The controller gets the three views that were just built, not new ones from Fill.
            Set(title, "extrasModal", extras);
            Set(title, "creditsModal", credits);
            Set(title, "privacyModal", privacy);

            // Each prefab comes with an inactive container on the canvas, stored in the
            // controller's instantiated...Container fields.
            Set(title, "instantiatedSettingsViewContainer", Obj("SettingsViewContainer", canvas, false));
            Set(title, "settingsViewPrefab", SettingsViewPrefab());
            Set(title, "instantiatedConfirmationModalContainer", Obj("ConfirmationModalContainer", canvas, false));
            Set(title, "confirmationModalPrefab", ConfirmationModalPrefab());

            var overlay = Add<Image>("FadeInOverlay", canvas);
            overlay.gameObject.AddComponent<OverlayAnimator>();
            // One clip named FadeIn, 1 second long, with the animation event AnimationFinished.
            // The trigger is passed as null.
            Animator(overlay.gameObject, null, "FadeIn", 1f, "AnimationFinished");
            Set(title, "fadeInOverlay", overlay);
            // Filling comes last, so everything set above is kept. The controller is outside the
            // canvas, so it is filled on its own.
            FillAll(canvas.gameObject);
            Fill(title);
        }

        static SettingsView SettingsViewPrefab()
        {
            var view = Add<SettingsView>("SettingsView");
            // The settings view carries its own Canvas, stored in its canvas field.
            Set(view, "canvas", view.gameObject.AddComponent<Canvas>());
            // The close and clear-data buttons have no target, so their onClick is left for the
            // view's code to wire.
            Set(view, "closeButton", Button("CloseButton", view.transform, "CLOSE"));
            Set(view, "clearDataButton", Button("ClearDataButton", view.transform, "CLEAR DATA"));
            Button("ResetButton", view.transform, "RESET TO DEFAULTS", view, "ResetToDefaults");
            // Three switches named after their fields. Each one's on and off images are labels
            // reading ON and OFF, so Screen shows whichever is active.
            foreach (var name in new[] { "enableMusic", "enableSFX", "invertY" })
            {
                var toggle = Add<Switch>(name, view.transform);
                Set(toggle, "onImage", Label("On", toggle.transform, "ON").gameObject);
                Set(toggle, "offImage", Label("Off", toggle.transform, "OFF").gameObject);
                Set(view, name, Fill(toggle));
            }
            var picker = Add<ValuePicker>("lookSensitivity", view.transform);
            // The picker's plus and minus are HoldButtons, with pointer down and up entries in
            // place of wired clicks.
            Set(picker, "incrButton", HoldButton("IncrButton", picker.transform, "+"));
            Set(picker, "decrButton", HoldButton("DecrButton", picker.transform, "-"));
            Set(view, "lookSensitivity", Fill(picker));
            // Each cycler gets its choices as a list, in the order in which they cycle.
            Set(view, "units", Cycler("units", view.transform, "METRIC", "IMPERIAL"));
            Set(view, "unitsScale", Cycler("unitsScale", view.transform, "ACCURATE SHORT DISTANCES", "COMPROMISE", "ACCURATE LONG DISTANCES"));
            Set(view, "graphicsMode", Cycler("graphicsMode", view.transform, "HIGH", "LOW"));
            // Filled before it is passed to Engine.Prefab, whose result is what the caller stores.
            return Engine.Prefab(Fill(view));
        }

        /// <summary>A button whose press and release the game listens to (amount pickers).</summary>
        static Button HoldButton(string name, Transform parent, string label)
        {
            var button = SilentButton(name, parent, label);
            // Down and up entries, the two events the picker's code attaches to.
            Trigger(button.gameObject, EventTriggerType.PointerDown, EventTriggerType.PointerUp);
            return button;
        }

        static ValueCycler Cycler(string name, Transform parent, params string[] values)
        {
            var cycler = Add<ValueCycler>(name, parent);
            Set(cycler, "values", new System.Collections.Generic.List<string>(values));
            return Fill(cycler);
        }

        static ConfirmationModal ConfirmationModalPrefab()
        {
            var modal = Add<ConfirmationModal>("ConfirmationModal");
            Set(modal, "canvas", modal.gameObject.AddComponent<Canvas>());
            Set(modal, "confirmButton", Button("ConfirmButton", modal.transform, "CONFIRM"));
            // cancelButtons is a list, here holding one button.
            Set(modal, "cancelButtons", new System.Collections.Generic.List<Button> { Button("CancelButton", modal.transform, "CANCEL") });
            return Engine.Prefab(Fill(modal));
        }
    }
}
