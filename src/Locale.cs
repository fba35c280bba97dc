/*
 * Language choices with explicit integer values that stay fixed if reordered.
 */
using UnityEngine;

public enum Locale
{
	Auto=0, Kor=1, Eng=2
}
