/*
 * Serializable settings for ScrollManager. Unit is a prefab with a z-distance range and its pooled
 * instances. CreatureInfo weights a Creature by a spawn curve over a distance range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class Scroll
{
	[Serializable]
	public class Unit
	{
		public Transform prefab;
		[HideInInspector]
		public List<Transform> inss;
		public float minDistZ;
		public float maxDistZ;
		public float lvUpDistZSpan = 10;
	}
	
	[Serializable]
	public class CreatureInfo
	{
		public Creature creature;
		[HorizontalGroup("H")][HideLabel]
		public AnimationCurve spawnCurve;
		[HorizontalGroup("H")][HideLabel]
		public float minDist;
		[HorizontalGroup("H")][HideLabel]
		public float maxDist;

		[HideInInspector]
		public float minMaxDistDiffR; // 1 / (maxDist - minDist) spawn 확률 계산을 위함
		/// <summary>
		/// Running sum of chances up to this entry; e.g. chances 0.2 and 0.5 give 0.2 and 0.7.
		/// </summary>
		[HideInInspector]
		public float chanceFactor;

	}
}
