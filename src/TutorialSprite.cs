/*
 * Base for tutorial hint sprites that start hidden. Awake caches the UISprite and the starting
 * local x. Play runs the subclass Animate coroutine, and Stop clears Run and ends every coroutine
 * on this component.
 */
using UnityEngine;
using System.Collections;

public abstract class TutorialSprite : MonoBehaviour
{
	public bool Enabled
	{
		get
		{
			return UISprite.enabled;
		}
		set
		{
			UISprite.enabled = value;
		}
	}

	protected float InitX;
	protected bool Run;
	protected UISprite UISprite;
	
	protected virtual void Awake()
	{
		UISprite = gameObject.transform.GetComponent<UISprite>();
		InitX = transform.localPosition.x;
		Enabled = false;
	}
	
	/// <summary>
	/// The finger subclass names this as its iTween onComplete callback, so renaming it breaks that
	/// link.
	/// </summary>
	protected void Hide()
	{
		iTween.Stop(gameObject, true);
		Enabled = false;
	}

	public virtual void Play( float from, float to, float time )
	{
		StartCoroutine( Animate( from, to, time ) );
	}
	
	public virtual void Stop()
	{
		Run = false;
		StopAllCoroutines();
	}

	protected abstract IEnumerator Animate( float from, float to, float time );
}
