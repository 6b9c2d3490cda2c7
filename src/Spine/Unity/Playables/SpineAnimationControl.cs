/*
 * Declares a delegate type for handlers that receive one Spine Event.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Spine.Unity.Playables
{
	public delegate void SpineEventDelegate (Event e);
}
