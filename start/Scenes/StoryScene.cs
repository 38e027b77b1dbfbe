using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>The new game's story: pictures and typed lines (dialogue texts story_0..2), then the loading screen on Map-Global.</summary>
        private static void IntroStory()
        {
            var story = Kit.Add<StoryIntro>("StoryIntro");
            Kit.Set(story, "storyTextIdPerLine", new[] { "story_0", "story_1", "story_2" });
            Kit.Set(story, "timerPerStoryLine", new[] { 3f, 3f, 3f });
            Kit.Array(story, "storyPictures", 3);
            Kit.Set(story, "loadingScreenPrefab", Prefabs.LoadingScreen);
        }
    }
}
