/*
 * Queues scripted bomb events as text lines and hands them out one line at a time. Once elapsed
 * time reported through ReportTimeProgress passes TIME_TO_GENERATE, a random experience file is
 * loaded into the queue whenever the queue is empty. AddBossExperience instead replaces the queue
 * with a given file. Callers check IsExperienceStillInProgress and then call
 * GetNextExperienceLine, which parses the front line into CustomExperience entries and removes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Rays {
	public class BombsExperiencesController : MonoBehaviour {
		private static BombsExperiencesController _instance;
		[SerializeField] private TextAsset[] _experiences;

		private float _timeProgress;

		public static float TIME_TO_GENERATE = 16f;

		private List<string> _designedBombsQueue = new List<string>();

        /// <summary>
        /// Null until an instance's Awake runs.
        /// </summary>
        public static BombsExperiencesController Instance {
            get {
				return _instance;
                }
            }

		// Use this for initialization
		void Awake () {
			_instance = this;
		}
	
		public void ReportTimeProgress(float pProgress) {
			// _timeProgress is not reset here, so once it passes the threshold every later call
			// that finds the queue empty queues another file; only ClearAllExperiences sets it
			// back to 0.
			if (_designedBombsQueue.Count == 0) {
				_timeProgress += pProgress;
				if (_timeProgress >= TIME_TO_GENERATE) {
					//Experience in queue
					TextAsset asset = _experiences[UnityEngine.Random.Range(0, _experiences.Length)];
					AddExperienceToQueue(asset);
				}
			}
		}

		public void AddBossExperience(TextAsset pFile) {
			// Any queued lines are dropped so the given file plays next; the accumulated time is
			// left as is.
			_designedBombsQueue.Clear ();
			string file = pFile.text;
			// A trailing line break yields a final empty line, which parses to an empty list.
			string[] lines = file.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

			for (int i = 0; i < lines.Length; i++) {
				_designedBombsQueue.Add (lines[i]);
			}
		}

		private void AddExperienceToQueue(TextAsset pFile) {
			string file = pFile.text;
			string[] lines = file.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

			for (int i = 0; i < lines.Length; i++) {
				_designedBombsQueue.Add (lines[i]);
			}
		}

		public bool IsExperienceStillInProgress() {
			return _designedBombsQueue.Count > 0;
		}

		public List<CustomExperience> GetNextExperienceLine() {
			// Throws on an empty queue, so check IsExperienceStillInProgress first.
			List<CustomExperience> experiences = ParseExperienceLine(_designedBombsQueue[0]);
			_designedBombsQueue.RemoveAt(0);
			return experiences;
		}

		public void ClearAllExperiences () {
			_timeProgress = 0;
			_designedBombsQueue.Clear ();
		}

		private List<CustomExperience> ParseExperienceLine(string pLine) {
			List<CustomExperience> customExperiences = new List<CustomExperience>();
			// Elements are separated by slashes, and empty pieces are skipped.
			string[] separatedLines = pLine.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

			for (int i = 0; i < separatedLines.Length; i++) {
				string element = separatedLines[i];
				// Drops the first and last character of each element, so [DELAY,2] becomes DELAY,2
				// before it is split on commas.
				element = element.Remove(0, 1);
				element = element.Remove(element.Length - 1, 1);

				string[] customExperienceString = element.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

				Rays.CustomExperience customExperience;
				// Every field starts at a default, so entries of other kinds come out blank.
				customExperience.isGlobal = false;
				customExperience.bombType = BombScript.ElementBombType.Cross;
				customExperience.xPos = string.Empty;
				customExperience.yPos = string.Empty;
				customExperience.isMessage = false;
				customExperience.data = string.Empty;
				customExperience.isCoinRain = false;
				customExperience.isDelay = false;
				customExperience.delayTime = 0;

				customExperience.isDelay = customExperienceString[0] == "DELAY";
				customExperience.isMessage = customExperienceString[0] == "MESSAGE";
				customExperience.isCoinRain = customExperienceString [0] == "COIN_RAIN";
				// At most one of the four flags can match; a first field matching none leaves a
				// plain default entry.
				customExperience.isBombExperience = customExperienceString[0] == "BOMB_EXPERIENCE";

				if (customExperience.isMessage) {
					customExperience.data = customExperienceString [1];
				} else if (customExperience.isDelay) {
					// Parsed with the invariant culture, so a dot is the decimal separator, and
					// delayTime is 0 if parsing fails. An optional third field becomes data.
					float.TryParse (customExperienceString [1], NumberStyles.Float, CultureInfo.InvariantCulture, out customExperience.delayTime);

					if (customExperienceString.Length >= 3) {
						customExperience.data = customExperienceString [2];
					}
				} else if (customExperience.isBombExperience) {
					// Bomb entries need five fields: the kind, a second field where G sets
					// isGlobal, the bomb code, then x and y kept as strings.
					customExperience.isGlobal = (customExperienceString [1] == "G");
					customExperience.bombType = GetBombType (customExperienceString [2]);
					customExperience.xPos = customExperienceString [3];
					customExperience.yPos = customExperienceString [4];
				}

				customExperiences.Add (customExperience);
			}

			return customExperiences;
		}

		/// <summary>
		/// Maps bomb codes to types. An E suffix picks the enemy variant, * picks one of four types
		/// at 25% each, + picks vertical or horizontal at 50% each, and an unknown code falls back
		/// to Vertical.
		/// </summary>
		private BombScript.ElementBombType GetBombType(string pValue) {
			int randomVal = 0;

			switch (pValue) {
			case "V":
				return BombScript.ElementBombType.Vertical;
			case "VE":
				return BombScript.ElementBombType.VerticalEnemy;
			case "H":
				return BombScript.ElementBombType.Horizontal;
			case "HE":
				return BombScript.ElementBombType.HorizontalEnemy;
			case "C":
				return BombScript.ElementBombType.Cross;
			case "CE":
				return BombScript.ElementBombType.CrossEnemy;
			case "R":
				return BombScript.ElementBombType.ThreeByThree;
			case "RE":
				return BombScript.ElementBombType.ThreeByThreeEnemy;
			case "*":
				// Integer range 0 to 99, so each band of 25 covers exactly a quarter.
				randomVal = UnityEngine.Random.Range (0, 100);
				if (randomVal < 25) {
					return BombScript.ElementBombType.Vertical;
				} else if (randomVal < 50) {
					return BombScript.ElementBombType.Horizontal;
				} else if (randomVal < 75) {
					return BombScript.ElementBombType.ThreeByThree;
				} else {
					return BombScript.ElementBombType.Cross;
				}

			case "+":
				randomVal = UnityEngine.Random.Range (0, 100);
				if (randomVal < 50) {
					return BombScript.ElementBombType.Vertical;
				} else {
					return BombScript.ElementBombType.Horizontal;
				}
			case "*E":
				randomVal = UnityEngine.Random.Range (0, 100);
				if (randomVal < 25) {
					return BombScript.ElementBombType.VerticalEnemy;
				} else if (randomVal < 50) {
					return BombScript.ElementBombType.HorizontalEnemy;
				} else if (randomVal < 75) {
					return BombScript.ElementBombType.ThreeByThreeEnemy;
				} else {
					return BombScript.ElementBombType.CrossEnemy;
				}
			case "+E":
				randomVal = UnityEngine.Random.Range (0, 100);
				if (randomVal < 50) {
					return BombScript.ElementBombType.VerticalEnemy;
				} else {
					return BombScript.ElementBombType.HorizontalEnemy;
				}
			}

			return BombScript.ElementBombType.Vertical;
		}
	}
}
