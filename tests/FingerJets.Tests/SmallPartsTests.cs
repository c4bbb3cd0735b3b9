/*
 * Covers small menu and level parts: the shown tip comes from TipRandomizer's list, the options
 * list scrolls to the selected entry, Exit asks the host to quit, the ambience loop starts only
 * after about a second, TouchTester raises click and unclick events, and a message reaches
 * standard error.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace FingerJets.Tests
{
    public class SmallPartsTests : GameTest
    {
        [Fact]
        public void MenuPartsScrollTipAndQuit()
        {
            Load("menu");
            Assert.Contains(Text("Tip"), Find<TipRandomizer>("StartMenu").Tips);
            Click("OptionsButton");
            Host.Frame();
            var list = (RectTransform)Find("OptionList").transform;
            Assert.Equal(120f, list.sizeDelta.y);
            EventSystem.current.SetSelectedGameObject(Find("ShowFPS"));
            Host.Run(0.1f);
            // The 120-high list moves up by 30 once ShowFPS is selected and the scroll has had
            // time to run.
            Assert.Equal(30f, list.localPosition.y);
            Find<MenuController>("MenuController").SwitchMenuCanvas(GameObject.Find("Canvas").transform.Find("StartMenu").gameObject);
            Click("Exit");
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void LevelPartsClickAudioAndReporter()
        {
            EnterLevel("level_1_1");
            Assert.False(Find<AudioSource>("AmbienceLoop").isPlaying);
            Host.Run(1.1f);
            Assert.True(Find<AudioSource>("AmbienceLoop").isPlaying);
            var tester = Find<TestThing>("TouchTester");
            var clicks = "";
            tester.OnClick.AddListener(() => clicks += "c");
            tester.OnUnclick.AddListener(() => clicks += "u");
            Host.SetMouseButton(0, true);
            // Holding the button for two frames gives one "c" per frame. The release frame gives
            // one "u", which makes "ccu".
            Host.Run(2 * Host.FrameTime);
            Host.SetMouseButton(0, false);
            Host.Frame();
            Assert.Equal("ccu", clicks);

            var log = new StringWriter();
            // Standard error is redirected before the frame runs, so the line written during that
            // frame is captured.
            System.Console.SetError(log);
            Host.Frame();
            Assert.Contains("pendulum AV", log.ToString());
        }
    }
}
