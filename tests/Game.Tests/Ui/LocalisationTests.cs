using I2.Loc;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests.Ui
{
    public class LocalisationTests : UiGame
    {
        [Fact]
        public void ATextMeshProLabelShowsItsTermInTheCurrentLanguage()
        {
            var label = new GameObject("label", typeof(RectTransform));
            label.transform.SetParent(GameObject.Find("UI").transform, false);
            var text = label.AddComponent<TextMeshProUGUI>();
            text.alignment = TextAlignmentOptions.Left;
            text.text = "?";
            var localize = label.AddComponent<Localize>();

            localize.SetTerm("NO_SUCH_TERM");
            Assert.Equal("?", text.text);

            localize.SetTerm("DEADSCREEN_RESTART");
            Assert.Equal("RESTART", text.text);
            Assert.IsType<LocalizeTarget_TextMeshPro_UGUI>(localize.mLocalizeTarget);
            Assert.Equal(TextAlignmentOptions.Left, text.alignment);
        }
    }
}
