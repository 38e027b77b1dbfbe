/*
 * Saves a screenshot as a PNG under the persistent data path, keyed by save slot and entry, and
 * loads it back into a RawImage. TakeScreenshot is a coroutine, so it runs only when started with
 * StartCoroutine. LoadPicture keeps a static set of the textures it made, so it frees only those
 * when it swaps a RawImage's texture.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.DiarySystem
{
    /// <summary>
    /// Diary pictures: saves a screenshot as a PNG file per save slot and entry, and loads it back into an image.
    /// </summary>
    public class TakeScreenPicture : MonoBehaviour
    {
        /// <summary>
        /// A texture that got onto the RawImage some other way is never destroyed here.
        /// </summary>
        private static readonly HashSet<Texture> LoadedPictures = new HashSet<Texture>();

        /// <summary>
        /// For example, saveId "2" and pictureName "5" give diary_2_5.png.
        /// </summary>
        private static string PicturePath(string saveId, string pictureName) =>
            Path.Combine(Application.persistentDataPath, "diary_" + saveId + "_" + pictureName + ".png");

        public IEnumerator TakeScreenshot(string saveId, string pictureName)
        {
            // ReadPixels needs the finished frame, so the capture waits until the end of the
            // frame.
            yield return new WaitForEndOfFrame();

            var width = Screen.width;
            var height = Screen.height;
            var picture = new Texture2D(width, height, TextureFormat.RGB24, false);
            picture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            picture.Apply();

            File.WriteAllBytes(PicturePath(saveId, pictureName), picture.EncodeToPNG());
            Destroy(picture);
        }

        public void LoadPicture(string saveId, string pictureName, RawImage rawImage)
        {
            var path = PicturePath(saveId, pictureName);
            if (!File.Exists(path))
            {
                Debug.LogWarning("Diary picture not found: " + path);
                return;
            }

            // LoadImage resizes the texture to the PNG's own size, so the starting 2x2 size does
            // not matter.
            var picture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            picture.LoadImage(File.ReadAllBytes(path));
            var previous = rawImage.texture;
            rawImage.texture = picture;
            if (previous != null && LoadedPictures.Remove(previous))
            {
                Destroy(previous);
            }
            LoadedPictures.Add(picture);
        }
    }
}
