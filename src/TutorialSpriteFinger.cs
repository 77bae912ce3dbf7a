/*
 * Repeatedly slides a finger sprite along local y from `from` to `to` while Run stays true, and
 * the tween's Hide callback ends each pass.
 */
using UnityEngine;
using System.Collections;

public class TutorialSpriteFinger : TutorialSprite
{
	public override void Play( float from, float to, float time )
	{
		Run = true;
		StartCoroutine( Animate( from, to, time ) );
	}
	
	protected override IEnumerator Animate( float from, float to, float time )
	{
		iTween.Stop(gameObject, true);
		while (Run)
		{
			// Enabled stays true until Hide runs, so this branch just polls until the tween
			// finishes.
			if (Enabled)
				yield return new WaitForSeconds(0.2f * Time.timeScale);
			else
			{
				Enabled = true;
				transform.localPosition = new Vector3( InitX, from );
				iTween.MoveTo( gameObject, iTween.Hash("y", to,
				                                      "time", time,
				                                      "isLocal", true,
				                                      "easeType", iTween.EaseType.linear,
				                                      "ignoretimescale", true,
				                                      "onComplete", "Hide"));
				// The tween ignores timeScale, so the wait is scaled to roughly match it: time 2
				// at scale 0.5 waits 1 scaled second, which is 2 real seconds.
				yield return new WaitForSeconds( time * Time.timeScale );
			}
		}
	}
}
