// Stand-in for spine-unity: SkeletonGraphic / SkeletonAnimation keep a Skeleton and an AnimationState driven by the component's Update in game time; nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SpineSlotAttribute : System.Attribute
    {
        public SpineSlotAttribute(string startsWith = "", string dataField = "", bool containsBoundingBoxes = false) { }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData data;
        /// <summary>
        /// The data is empty and named after the asset; spine-unity reads the asset's skeleton JSON
        /// and atlas instead.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet) => data ??= new SkeletonData { Name = name };

        internal static void Build(SkeletonDataAsset asset, out Skeleton skeleton, out AnimationState state)
        {
            SkeletonData d = asset != null ? asset.GetSkeletonData(true) : new SkeletonData();
            skeleton = new Skeleton(d);
            state = new AnimationState(new AnimationStateData(d));
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        public bool freeze;
        public bool UsePremultiplyVertexColors;
        Skeleton skeleton;
        AnimationState state;

        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        public SkeletonData SkeletonData => Skeleton.Data;
        public AnimationState AnimationState { get { Initialize(false); return state; } }

        // Setting play restarts the current animation; clearing it holds the pose.
        public bool play { get => !freeze; set { freeze = !value; if (value) SetTime(); } }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            SkeletonDataAsset.Build(skeletonDataAsset, out skeleton, out state);
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }

        public virtual void Update()
        {
            if (!freeze) AnimationState.Update(Time.deltaTime * timeScale);
        }

        public void ChangeAnimation(string animationName, bool loop = false, float timeScale = 1f)
        {
            startingAnimation = animationName;
            startingLoop = loop;
            this.timeScale = timeScale;
            AnimationState.SetAnimation(0, animationName, loop);
        }

        public void SetTime(float time = 0f)
        {
            TrackEntry e = AnimationState.GetCurrent(0);
            if (e != null) e.Time = time;
        }

        // Waits until the animation on track 0 completes a pass (or is replaced); a finished one-shot has completed.
        public IEnumerator WaitForCompletion()
        {
            TrackEntry e = AnimationState.GetCurrent(0);
            if (e == null || !e.Loop && e.Time >= e.EndTime) yield break;
            int n = e.completions;
            while (this != null && e == state.GetCurrent(0) && e.completions == n) yield return null;
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;
        Skeleton sk;
        AnimationState st;

        public Skeleton Skeleton { get { Initialize(false); return sk; } }
        public Skeleton skeleton => Skeleton;
        public AnimationState AnimationState { get { Initialize(false); return st; } }
        public AnimationState state => AnimationState;
        public string AnimationName => AnimationState.GetCurrent(0)?.Animation.Name;

        public virtual void Awake() => Initialize(false);

        public void Initialize(bool overwrite)
        {
            if (st == null || overwrite) SkeletonDataAsset.Build(skeletonDataAsset, out sk, out st);
        }

        public virtual void Update() => Update(Time.deltaTime);

        public virtual void Update(float deltaTime) => AnimationState.Update(deltaTime * timeScale);
    }
}

namespace Spine.Unity.Modules
{
    public class SpriteAttachmentLoader
    {
        public static Dictionary<int, AtlasRegion> atlasTable = new Dictionary<int, AtlasRegion>();
        readonly Sprite sprite;
        readonly Shader shader;

        public SpriteAttachmentLoader(Sprite sprite, Shader shader) { this.sprite = sprite; this.shader = shader; }

        public RegionAttachment NewRegionAttachment(Skin skin, string name, string path)
        {
            Texture2D tex = sprite.texture;
            int key = tex.GetInstanceID();
            if (!atlasTable.TryGetValue(key, out AtlasRegion region))
                atlasTable[key] = region = new AtlasRegion { name = sprite.name, page = new AtlasPage { rendererObject = new Material(shader) { mainTexture = tex } } };
            // Only the name and renderer object are set; spine-unity's loader also sets the
            // attachment's size, offset and UVs from the sprite.
            return new RegionAttachment(name) { RendererObject = region };
        }
    }
}
