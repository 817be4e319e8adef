using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SOLNETIA.Player.SceneKit;

namespace SOLNETIA.Player
{
    /// <summary>
    /// The menu part of the Main scene: the launch splash, the takeoff checklist, the blackout transition, the cabin views,
    /// the menu buttons, the pause canvas, the quickbar with its audio, the pilot cursor, and the managers kept across loads.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>
        /// Order matters: the cabin views come first because the splash hands off to the first one,
        /// and the checklist comes before the transition because the blackout controller is given
        /// it.
        /// </summary>
        public static void Build()
        {
            Add<MainMenuStateManager>(Obj("Main Menu State"));
            Add<Starter>(Obj("Starter"));
            // DontDestroyOnLoad goes on the GameManager's own object, so this is the manager kept
            // across scene loads.
            Add<DontDestroyOnLoad>(Add<GameManager>(Obj("Game Manager")).gameObject);
            Add<NavigationCenter>(Obj("Navigation Center"));
            Add<InstantiatePrefab>(Obj("Instantiate Prefab"));
            // The clip loops, and it is started only after its manager is attached.
            var bgm = Add<AudioSource>(Obj("BGM Audio"), ("clip", Placeholder<AudioClip>("BGM")), ("loop", true));
            Add<BGMAudioManager>(bgm.gameObject);
            bgm.Play();

            // views[0] is "Cabin View 1", the view the splash hands off to.
            List<Canvas> views = CabinViews();
            UIChecklistEffect checklist = Checklist();
            Transition(checklist);
            MenuButtons();
            Pause();
            Splash(views[0]);
            Quickbar();
            PilotCursor();
        }

        /// <summary>The cabin views V switches through (each a canvas, off until a transition turns it on), shaking and swaying.</summary>
        static List<Canvas> CabinViews()
        {
            GameObject canvas = UI("Cabin Canvas", null, 0, 0, typeof(Canvas));
            GameObject shaker = UI("Cabin Shake", canvas.transform);
            // F3 is the key mapped to the shake component that sits on the same object.
            Add<UIInputMapping>(shaker, ("keys", new[] { KeyCode.F3 }), ("component", Add<UICabinShake>(shaker)));
            var views = new List<Canvas>();
            // Numbering starts at 1 so the names read "Cabin View 1" to "Cabin View 3". List index
            // is one less.
            for (int i = 1; i <= 3; i++)
            {
                GameObject view = UI($"Cabin View {i}", shaker.transform, 0, 0, typeof(Canvas));
                // Every view starts disabled, so nothing shows until a transition enables one.
                view.GetComponent<Canvas>().enabled = false;
                // 960, 540 is the centre of the 1920×1080 frame that the blackout covers.
                GameObject image = UI($"Cabin View {i} Image", view.transform, 960, 540, typeof(Image), typeof(UIMouseSwayPan));
                image.GetComponent<Image>().sprite = BlankSprite($"Cabin View {i}");
                views.Add(view.GetComponent<Canvas>());
            }
            // Only the first view gets the attitude display.
            Add<PFDAttitude>(UI("PFD Attitude", views[0].transform, 700, 400, typeof(Image)));
            // The switcher gets the same list that is returned, in the same order.
            Add<UISwitchCabinView>(canvas, ("avilableViews", views));
            return views;
        }

        /// <summary>The takeoff checklist: its title, the box mask that opens and collapses it, the mask over the crossed items.</summary>
        static UIChecklistEffect Checklist()
        {
            GameObject canvas = UI("Checklist Canvas", null, 0, 0, typeof(Canvas));
            GameObject checklist = UI("Takeoff Checklist", canvas.transform, 1680, 760);
            TextMeshProUGUI title = Text("Checklist Title", checklist.transform, "Takeoff Checklist", 0, 110);
            // The crossed-items mask is a child of the box mask, so RectMask2D clips it by both.
            // Collapsing the box also hides the crossed items.
            RectMask2D box = Add<RectMask2D>(UI("Checklist Box", checklist.transform), ("padding", new Vector4(0, 170, 0, 0)));
            Add<Image>(UI("Checklist Items", box.transform), ("sprite", BlankSprite("Checklist Items")));
            RectMask2D crossed = Add<RectMask2D>(UI("Checklist Crossed Items", box.transform), ("padding", new Vector4(0, 110, 0, 0)));
            Add<Image>(UI("Checklist Crossed Items Image", crossed.transform), ("sprite", BlankSprite("Checklist Crossed Items")));
            // Returned so that Transition can hand it to the blackout controller.
            return Add<UIChecklistEffect>(checklist, ("CL_title_textMesh", title), ("_CL_Rect_Mask", box), ("_CL_CrossedItem_Rect_Mask", crossed));
        }

        /// <summary>The blackout: a clear black image on its own canvas, the loading bar it fills and a spinner.</summary>
        static void Transition(UIChecklistEffect checklist)
        {
            GameObject canvas = UI("Transition Canvas", null, 0, 0, typeof(Canvas), typeof(GraphicRaycaster));
            GameObject blackout = UI("Blackout", canvas.transform, 960, 540, typeof(Image));
            // Alpha 0 makes the blackout start fully transparent. Its size covers the whole
            // 1920×1080 frame.
            blackout.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            ((RectTransform)blackout.transform).sizeDelta = new Vector2(1920, 1080);
            // fillAmount 0 starts the loading bar empty.
            Image loading = Add<Image>(UI("Loading Image", canvas.transform, 960, 120), ("sprite", BlankSprite("Loading Bar")), ("fillAmount", 0f));
            Add<UIRotateImage>(UI("Loading Spinner", canvas.transform, 1840, 80, typeof(Image)), ("_vec", new Vector3(0, 0, -180)));
            Add<UITransitionBlackoutController>(blackout, ("loadingImage", loading), ("CLScript", checklist));
        }

        /// <summary>The menu buttons (shown once the checklist completes): About us and the community link, wired as the inspector did.</summary>
        static void MenuButtons()
        {
            GameObject canvas = UI("Menu Buttons Canvas", null, 0, 0, typeof(Canvas));
            Add<UIMenuButtonsManager>(canvas, ("canvas", canvas.GetComponent<Canvas>()));
            GameObject about = UI("About Us Button", canvas.transform, 960, 420, typeof(Image), typeof(Button), typeof(UIFocusOnHover));
            // The click is wired in code to PerformClick on the component added in the same
            // expression.
            about.GetComponent<Button>().onClick.AddListener(Add<UIAboutUsMenuButton>(about, ("buttonTitle", "About Us")).PerformClick);
            GameObject community = UI("Community Button", canvas.transform, 960, 340, typeof(Image), typeof(Button));
            community.GetComponent<Button>().onClick.AddListener(Add<OpenLinkOnButtonClick>(community).Click);
        }

        /// <summary>The pause canvas, toggled by Escape, with the button that loads the main menu's scene.</summary>
        static void Pause()
        {
            GameObject canvas = UI("Pause Canvas", null, 0, 0, typeof(Canvas));
            // Pause starts hidden. UICanvas gets Escape as its keybind, which is why the splash
            // leaves Escape alone.
            canvas.GetComponent<Canvas>().enabled = false;
            Add<UICanvas>(canvas, ("keybind", KeyCode.Escape));
            GameObject button = UI("Main Menu Button", canvas.transform, 960, 540, typeof(Image), typeof(Button));
            button.GetComponent<Button>().onClick.AddListener(
                Add<UILoadSceneButton>(button, ("buttonTitle", "Main Menu"), ("targetScene", Scenes.Main)).PerformClick);
            // This is a passive button that only serves as the "PAUSED" label.
            Add<UIPauseScreenButton>(UI("Paused Title", canvas.transform, 960, 640), ("buttonTitle", "PAUSED"), ("passiveButton", true));
        }

        /// <summary>The launch screen: any key but Escape leaves it for the first cabin view.</summary>
        static void Splash(Canvas next)
        {
            GameObject canvas = UI("Splash Canvas", null, 0, 0, typeof(Canvas));
            Add<Image>(UI("Splash Image", canvas.transform, 960, 540), ("sprite", BlankSprite("Splash")));
            Add<UIElementFlashing>(Text("Press Any Key", canvas.transform, "Press any key", 960, 160).gameObject);
            // next is views[0], passed in from Build.
            Add<UISplashScreenCanvas>(canvas, ("transitionCanvas", next));
        }

        /// <summary>The quickbar: audio (mutes the ambient audio, its icon swapped), pilot hand, START (the FMC's launch sequence).</summary>
        static void Quickbar()
        {
            GameObject canvas = UI("Quickbar Canvas", null, 0, 0, typeof(Canvas));
            // The audio button's starting sprite is also the ambient manager's default icon, so
            // unmuted looks the same as the initial state. The hand starts with the same sprite it
            // uses when hidden.
            Sprite sound = BlankSprite("Audio Icon"), hidden = BlankSprite("Hand Hidden Icon");
            Image audioIcon = Add<Image>(UI("Audio Button", canvas.transform, 1740, 1050, typeof(UIQuickbarAudioButton)), ("sprite", sound));
            GameObject hand = UI("Pilot Hand Button", canvas.transform, 1800, 1050, typeof(Image));
            Add<UIQuickbarPilotHandButton>(hand, ("toggledHandSprite", BlankSprite("Hand Icon")), ("hiddenHandSprite", hidden),
                ("handIconImage", Add<Image>(hand, ("sprite", hidden))));
            Add<Image>(UI("Start Button", canvas.transform, 1860, 1050, typeof(UIQuickbarStartButton)), ("sprite", BlankSprite("Start Icon")));
            // The slot sits 60 units left of the audio button, matching the 60-unit spacing of the
            // other buttons in the row.
            Add<Image>(UI("Quickbar Slot", canvas.transform, 1680, 1050, typeof(UIQuickbarButton)), ("sprite", BlankSprite("Slot Icon")));

            var ambience = Add<AudioSource>(Obj("Ambient Audio"), ("clip", Placeholder<AudioClip>("Cabin Ambience")), ("loop", true));
            Add<AmbientAudioManager>(ambience.gameObject, ("ambientAudioSource", ambience), ("defaultIcon", sound),
                ("mutedIcon", BlankSprite("Audio Muted Icon")), ("image", audioIcon));
            // Ambient audio plays from scene start, so mute has something to silence.
            ambience.Play();
        }

        /// <summary>The pilot's hand over the cockpit (below the quickbar), and the button description box that follows the mouse.</summary>
        static void PilotCursor()
        {
            GameObject canvas = UI("Pilot Cursor Canvas", null, 0, 0, typeof(Canvas));
            GameObject description = UI("Button Description", canvas.transform);
            GameObject wrapper = UI("Description Wrapper", description.transform, 0, 0, typeof(CanvasGroup));
            Add<UIButtonDescription>(description, ("rectT", description.transform), ("wrapperRect", wrapper.transform),
                ("descriptionCanvGroup", wrapper.GetComponent<CanvasGroup>()),
                ("titleTextMesh", Text("Description Title", wrapper.transform, "", 0, 100)),
                ("contentTextMesh", Text("Description Content", wrapper.transform)));
            // A (160, -160) offset puts the description box below and to the right of the mouse.
            Add<UIFollowMouse>(description, ("_offset", new Vector3(160, -160, 0)));

            Sprite hand = BlankSprite("Pilot Hand");
            GameObject cursor = UI("Pilot Cursor", canvas.transform, 960, 540);
            // A maximum y of 1000 keeps the hand below the quickbar row at y 1050.
            Add<UIPilotCursor>(cursor, ("_hoverSprite", hand), ("_clickSprite", BlankSprite("Pilot Hand Click")),
                ("_minPos_screen", Vector3.zero), ("_maxPos_screen", new Vector3(1920, 1000, 0)));
            // The cursor starts out showing the hover sprite.
            cursor.GetComponent<Image>().sprite = hand;
        }
    }
}
