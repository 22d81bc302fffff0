/*
 * Drives the pop-up example scene with key presses and button sends, then reads titles, texts and
 * priorities from the one window named "PopUp(Clone)". The first test walks through each kind of
 * window the example opens; the second calls the manager directly to check which window is shown
 * as windows open and close. A Host.frame() after each close lets the next window appear before it
 * is read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The pop-up example scene, and the pop-up manager's rules.</summary>
public class PopUpTests : Play {

	private static PopUpWindow window() {
		return Program.find("PopUp(Clone)").GetComponent<PopUpWindow>();
	}

	[Fact]
	public void theExampleOpensEachKindOfWindowAndShowsTheHighestPriority() {
		start(popups: true);
		Assert.Equal("PopUp Windows System Example", text("PopUp(Clone)/Title"));
		Host.key(KeyCode.T, true);
		Host.key(KeyCode.Y, true);
		// Pop-ups 0 to 2 are the ones opened so far; the window shown must carry the largest of
		// their priorities.
		int[] priorities = Enumerable.Range(0, 3).Select(PopUpManager.Instance.getPriority).ToArray();
		Assert.Equal(priorities.Max(), window().getPriority());
		PopUpManager.Instance.closeAll();
		Host.frame();
		Host.key(KeyCode.U, true);
		// The field is filled directly, and the first button's window then echoes that text.
		Program.find("Input").GetComponent<InputField>().text = "hello";
		send("PopUp(Clone)", "_eventBT", "Button0");
		Assert.Equal("The text enter in the previous Input Window was :\nhello", text("PopUp(Clone)/Text"));
		Host.key(KeyCode.I, true);
		Assert.Equal(("Big question !", "Black please", "Pink please"), (text("PopUp(Clone)/Title"), text("Button1/Text"), text("Button2/Text")));
		button(1);
		Assert.Equal(("black", "This is my magnificent black sprite", "Close"), (Program.find("MyImage").GetComponent<Image>().sprite.name, text("MyText"), text("MyButton/Text")));
		// The click is invoked directly, so a frame follows before the result is read.
		Program.find("MyButton").GetComponent<Button>().onClick.Invoke();
		Host.frame();
		Assert.Equal(10, window().getPriority());
		Host.key(KeyCode.I, true);
		button(2);
		Assert.Equal("pink", Program.find("MyImage").GetComponent<Image>().sprite.name);
		Program.find("MyButton").GetComponent<Button>().onClick.Invoke();
		Host.frame();
		// The second click clears the sprite, so the text changes and MyImage is no longer in the
		// scene.
		Assert.Equal(("It's so sad without sprite", false), (text("MyText"), shown("MyImage")));
	}

	[Fact]
	public void closingShowsTheNextHighestAndEqualPrioritiesKeepTheEarlier() {
		start(popups: true);
		PopUpManager popups = PopUpManager.Instance;
		// Two windows share priority 4 and a third has 7, so "top" shows first.
		int first = popups.creatPopUpInformation(4, "first");
		int second = popups.creatPopUpQuestion(4, "second");
		int top = popups.creatPopUpInformation(7, "top");
		Assert.Equal(("top", top), (text("PopUp(Clone)/Title"), popups.getCurrentPopup()));
		// Closing an id succeeds once; a second close of the same id fails.
		Assert.True(popups.closePopUp(top));
		Assert.False(popups.closePopUp(top));
		Host.frame();
		Assert.Equal("first", text("PopUp(Clone)/Title"));
		// Closing "first" shows "second", the other priority 4 window.
		button(0);
		Assert.Equal("second", text("PopUp(Clone)/Title"));
		// A closed id can no longer be configured.
		Assert.False(popups.configurePopUpCore(first, "gone"));
		popups.closeAll();
		Host.frame();
		// With nothing open, the current id is -1.
		Assert.Equal((false, -1, false), (popups.isTherePopup(), popups.getCurrentPopup(), shown("PopUp(Clone)")));
	}
}
