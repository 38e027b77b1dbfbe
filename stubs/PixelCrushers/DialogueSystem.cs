// Stand-in for Pixel Crushers' Dialogue System (PixelCrushers.DialogueSystem): files import it and use none of it.

namespace PixelCrushers.DialogueSystem
{
    internal static class PixelCrushersDialogueSystemNamespace { }
}
