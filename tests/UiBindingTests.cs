// A scene of the game's own UI binders, built as the loader builds it and run frame by frame.
using RaldeFen.Events;
using RaldeFen.References;
using RaldeFen.UI;
using RaldeFen.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class UiBindingTests : TestWorld
    {
        [Fact]
        public void TextShowsItsVariableOnEnableAndWhenTheSliderEventIsRaised()
        {
            var town = ScriptableObject.CreateInstance<StringVariable>();
            town.SetValue("Maluhia");
            var volume = ScriptableObject.CreateInstance<FloatVariable>();
            var changed = ScriptableObject.CreateInstance<GameEvent>();
            TextMeshProUGUI text = null;
            Host.Build(() =>
            {
                text = Add<TextMeshProUGUI>("TownLabel");
                var label = text.gameObject.AddComponent<SetTextMeshProUGUIFromVariable>();
                label.StringVariable = town;
                // The label refreshes only through this event, so a later change to the town
                // variable reaches the text only when the slider binder raises it.
                changed.Raised += label.Change;

                var slider = Add<Slider>("VolumeSlider");
                slider.value = 0.7f;
                var toVariable = slider.gameObject.AddComponent<SetSliderValueToVariable>();
                toVariable.Slider = slider;
                toVariable.FloatReference = new FloatReference { Variable = volume };
                toVariable.GameEvent = changed;
            });
            // This check runs straight after Build with no frame, so it relies on the label
            // writing its variable when it is enabled.
            Assert.Equal("Maluhia", text.text);

            town.SetValue("Mahu");
            // One frame should let the slider binder copy 0.7 into the volume variable and raise
            // the event, which pulls "Mahu" into the label.
            Host.Frame();
            Assert.Equal(0.7f, volume.Value);
            Assert.Equal("Mahu", text.text);
        }
    }
}
