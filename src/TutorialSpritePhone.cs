/*
 * Shakes a phone sprite by rotating it about z to `from`, 0, `to` and 0, with 0.3 seconds at each
 * step, then hides it once `time` seconds have passed since Play.
 */
using UnityEngine;
using System.Collections;

public class TutorialSpritePhone : TutorialSprite
{
	private float _startTime;
	
	public override void Play( float from, float to, float time )
	{
		_startTime = Time.time;
		base.Play( from, to, time );
	}
	
	protected override IEnumerator Animate( float from, float to, float time )
	{
		Enabled = true;
		// The time is checked only between 1.2-second cycles, so a time of 1 still runs one full
		// cycle.
		while (Time.time < time + _startTime)
		{
			UISprite.transform.localRotation = Quaternion.Euler(0,0,from);
			yield return new WaitForSeconds(0.3f);
			UISprite.transform.localRotation = Quaternion.Euler(0,0,0);
			yield return new WaitForSeconds(0.3f);
			UISprite.transform.localRotation = Quaternion.Euler(0,0,to);
			yield return new WaitForSeconds(0.3f);
			UISprite.transform.localRotation = Quaternion.Euler(0,0,0);
			yield return new WaitForSeconds(0.3f);
		}
		Hide();
	}
}
