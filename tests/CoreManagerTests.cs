// CoreManager's texts in the selected language.
using MyScripts.GameCore;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds its own CoreManager and text component through Host.Build, so the language
    /// switch made in one test does not carry into another.
    /// </summary>
    public class CoreManagerTests : TestWorld
    {
        private static CoreManager StartCore()
        {
            CoreManager core = null;
            Host.Build(() => core = Add<CoreManager>("CoreManager"));
            Host.Frames(90); // Start, then the saved options load after 1 and 2 seconds
            return core;
        }

        [Fact]
        public void TextsComeFromTheSelectedLanguageWithAFallbackForUnknownIds()
        {
            CoreManager core = StartCore();
            JokerBehaviour texts = null;
            Host.Build(() => texts = Add<JokerBehaviour>("Texts"));

            Assert.Equal("New game", texts.GetLanguage_GetTextById("newGame"));
            // An id missing from the language's table answers this fixed fallback text, not null
            // and not an exception.
            Assert.Equal("NO TEXT ID", texts.GetLanguage_GetTextById("noSuchText"));
            // The same JokerBehaviour answers in the new language on its next call, so each lookup
            // goes through the currently selected language.
            core.Language_SetChange(1);
            Assert.Equal("Novo jogo", texts.GetLanguage_GetTextById("newGame"));
        }
    }
}
