/*
 * Puts text on the system clipboard through Unity's GUIUtility copy buffer.
 */
using UnityEngine;

namespace MyScripts.Platforms
{
    public static class ClipboardUtils
    {
        public static void CopyToClipboard(string text)
        {
            GUIUtility.systemCopyBuffer = text;
        }
    }
}
