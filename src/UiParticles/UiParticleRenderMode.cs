using System;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityObject = UnityEngine.Object;

namespace UiParticles
{
	public enum UiParticleRenderMode
	{
		/// <summary>
		/// Unity stores enum fields as integers, so append new modes after existing ones.
		/// </summary>
		Billboard,
		StreachedBillboard
	}
}
