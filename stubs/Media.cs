// Stand-in for the Unity engine: animation states, text, sound and stored preferences. No frames are
// computed, nothing is drawn and no sound is played.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public enum WrapMode { Once, Loop, ClampForever }

	public class AnimationState {
		public float speed = 1;
		public WrapMode wrapMode;
		public int layer;
		internal bool playing;

		public void AddMixingTransform(Transform aMix) {
		}

		internal AnimationState Copy() => (AnimationState)MemberwiseClone();
	}

	/// <summary>Starting a clip stops the others of its layer.</summary>
	public class Animation : Component, IEnumerable {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string aName] => states.GetValueOrDefault(aName);

		/// <summary>For the host: adds a clip by name.</summary>
		public void AddClip(string aName) {
			states[aName] = new AnimationState();
		}

		public void Play(string aName) {
			AnimationState theState = this[aName];
			if (theState == null) return;
			foreach (AnimationState theOther in states.Values) {
				theOther.playing &= theOther.layer != theState.layer;
			}
			theState.playing = true;
		}

		public void CrossFade(string aName, float aFadeLength) {
			Play(aName);
		}

		public void Stop() {
			foreach (AnimationState theState in states.Values) theState.playing = false;
		}

		public void Stop(string aName) {
			this[aName].playing = false;
		}

		public bool IsPlaying(string aName) => this[aName]?.playing == true;

		public IEnumerator GetEnumerator() => states.Values.GetEnumerator();

		internal override Object Clone() {
			var theClone = (Animation)base.Clone();
			theClone.states = states.ToDictionary(aPair => aPair.Key, aPair => aPair.Value.Copy());
			return theClone;
		}
	}

	public class TextMesh : Component {
		public string text;
	}

	public class AudioSource : Component {
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Pause() {
			isPlaying = false;
		}
	}

	/// <summary>Kept in a small file of key=value lines, so that a choice lasts to the next start.</summary>
	public static class PlayerPrefs {
		public static string path = "playerprefs.txt";

		public static int GetInt(string aKey) => Read().GetValueOrDefault(aKey);

		public static void SetInt(string aKey, int aValue) {
			Dictionary<string, int> thePrefs = Read();
			thePrefs[aKey] = aValue;
			File.WriteAllLines(path, thePrefs.Select(aPair => aPair.Key + "=" + aPair.Value));
		}

		static Dictionary<string, int> Read() {
			return File.Exists(path) ? File.ReadAllLines(path).Select(aLine => aLine.Split('=')).ToDictionary(aPair => aPair[0], aPair => int.Parse(aPair[1])) : new Dictionary<string, int>();
		}
	}
}
