/*
 * Builds a tab view by hand with two grouped toggles, the first starting on, then checks that a
 * tap on the second tab reaches the handler added for index 1, moves the current index and turns
 * the first tab off.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class NguiViewTests
    {
        [Fact]
        public void TabViewShowsItsActiveTabAndATapOnATabReachesItsHandler()
        {
            EngineHost.Reset();
            var view = new GameObject("Tabs").AddComponent<TabViewController>();
            // What the scene file holds: the view's two tabs, toggles of one group, the first on.
            var tabs = (List<UIToggle>)typeof(TabViewController).GetField("tabs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
            for (int i = 0; i < 2; i++)
            {
                var tab = new GameObject("Tab" + i).AddComponent<UIToggle>();
                tab.transform.parent = view.transform;
                // One shared group makes the toggles exclusive, which is why tapping tab 1 turns
                // tab 0 off.
                tab.group = 7;
                tab.startsActive = i == 0;
                tabs.Add(tab);
            }
            var changes = new List<bool>();
            view.AddOnChange(1, on => changes.Add(on));
            EngineHost.Run(1);
            Assert.Equal(0, view.CurrentIndex);
            // Drops whatever the setup frame reported, so only the tap's change is checked.
            changes.Clear();

            UICamera.Tap(tabs[1].gameObject);

            Assert.Equal(new[] { true }, changes);
            Assert.Equal(1, view.CurrentIndex);
            Assert.False(tabs[0].value);
            EngineHost.Reset();
        }
    }
}
