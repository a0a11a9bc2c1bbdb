/*
 * Declares two quality settings, Mobile and Standard, for AmplifyColor.
 */
using UnityEngine;

namespace AmplifyColor
{
	public enum Quality
	{
		Mobile,
		Standard
	}
}
