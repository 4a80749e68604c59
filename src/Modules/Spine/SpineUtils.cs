/*
 * Static helpers that put a sprite into a named Spine slot or clear that slot, and that empty the
 * static atlas table SpriteAttachmentLoader keeps.
 */
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine;

public class SpineUtils
{
    public static void AttachSpriteToSpine(SkeletonAnimation spine, Sprite sprite, string slotName, float spriteScale = 1f)
    {
        var loader = new SpriteAttachmentLoader(sprite, Shader.Find("Sprites/Default"));
        var attachment = loader.NewRegionAttachment(null, sprite.name, string.Empty);
        // When spriteScale is exactly 1, scale and offset stay as the loader built them.
        if (spriteScale != 1f)
        {
            attachment.ScaleX = spriteScale;
            attachment.ScaleY = spriteScale;
            attachment.UpdateOffset();
        }
        spine.skeleton.FindSlot(slotName).Attachment = attachment;
        loader = null;
        attachment = null;
    }

    public static void DettachSpriteFromSpine(SkeletonAnimation spine, string slotName)
    {
        // Setting the attachment to null leaves the slot showing nothing.
        spine.skeleton.FindSlot(slotName).Attachment = null;
    }

    public static void ClearAttachmentCache()
    {
        SpriteAttachmentLoader.atlasTable.Clear();
    }
}
