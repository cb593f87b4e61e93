// Stand-in for the Spine runtime (renderer): skeleton data, skins and the animation state. Nothing
// is drawn. Every animation lasts one frame: the one set completes on the next frame, raising
// Complete, and then gives way to the next queued one, raising End.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public Animation(string name, float duration) {
			Name = name;
			this.duration = duration;
		}

		public string Name { get; }
		public float duration;
		public float Duration { get { return duration; } }
	}

	public class BoneData
	{
		public BoneData(string name) { Name = name; }
		public string Name { get; }
	}

	public class Bone
	{
		public Bone(BoneData data) { Data = data; }
		public BoneData Data { get; }
	}

	/// <summary>Without the skeleton files every animation a caller names exists, one frame long, and
	/// the skeleton has its root bone.</summary>
	public class SkeletonData
	{
		readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

		public List<BoneData> Bones { get; } = new List<BoneData> { new BoneData("root") };

		public Animation FindAnimation(string animationName) {
			if (animationName == null) return null;
			if (!animations.TryGetValue(animationName, out Animation animation)) {
				animation = new Animation(animationName, PlayerLoop.Step);
				animations[animationName] = animation;
			}
			return animation;
		}
	}

	public class Skeleton
	{
		public Skeleton(SkeletonData data) {
			this.data = data;
			foreach (BoneData bone in data.Bones) Bones.Add(new Bone(bone));
		}

		public readonly SkeletonData data;
		public List<Bone> Bones { get; } = new List<Bone>();
		public string Skin { get; private set; }

		public void SetSkin(string skinName) { Skin = skinName; }
		public void SetToSetupPose() {}
	}

	public class TrackEntry
	{
		internal TrackEntry(Animation animation, bool loop) {
			Animation = animation;
			Loop = loop;
		}

		public Animation Animation { get; }
		public bool Loop { get; }
		internal bool completed;
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(AnimationState state, int trackIndex);

		readonly SkeletonData data;
		readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
		readonly Dictionary<int, Queue<TrackEntry>> queued = new Dictionary<int, Queue<TrackEntry>>();

		public AnimationState(SkeletonData data) { this.data = data; }

		public event TrackEntryDelegate End;
		public event TrackEntryDelegate Complete;

		public TrackEntry GetCurrent(int trackIndex) {
			return current.TryGetValue(trackIndex, out TrackEntry entry) ? entry : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
			return SetAnimation(trackIndex, data.FindAnimation(animationName), loop);
		}

		/// <summary>Replaces what the track plays now and drops what was queued on it.</summary>
		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop) {
			Queue(trackIndex).Clear();
			var entry = new TrackEntry(animation, loop);
			Begin(trackIndex, entry);
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) {
			var entry = new TrackEntry(data.FindAnimation(animationName), loop);
			if (GetCurrent(trackIndex) == null) Begin(trackIndex, entry);
			else Queue(trackIndex).Enqueue(entry);
			return entry;
		}

		/// <summary>One frame passes: what was set completes, and a finished one gives way to the next queued.</summary>
		public void Update(float delta) {
			foreach (int track in new List<int>(current.Keys)) {
				TrackEntry entry = current[track];
				if (!entry.completed) {
					entry.completed = true;
					Complete?.Invoke(this, track);
				}
				if (GetCurrent(track) == entry && Queue(track).Count > 0) Begin(track, Queue(track).Dequeue());
			}
		}

		Queue<TrackEntry> Queue(int track) {
			if (!queued.TryGetValue(track, out Queue<TrackEntry> q)) queued[track] = q = new Queue<TrackEntry>();
			return q;
		}

		void Begin(int track, TrackEntry entry) {
			if (current.ContainsKey(track)) End?.Invoke(this, track);
			current[track] = entry;
		}
	}
}
