/*
 * Fades the sprites on this object's direct children in or out, using coroutines that the caller
 * starts. Awake gathers the renderers and makes them invisible. FadeInSprites raises alpha in 50
 * steps of 0.02, about one frame apart; FadeOutSprites lowers it the same way and then disables
 * every renderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FadeInOutEvent : MonoBehaviour {

	public List<SpriteRenderer> spriteRendererList;
	public float maxAlphaOnSprites;

	public virtual void Awake() {
		spriteRendererList = new List<SpriteRenderer>();

		for (int i = 0; i < transform.childCount; i++) {
			if (transform.GetChild(i).GetComponent<SpriteRenderer>() != null) {
				spriteRendererList.Add(transform.GetChild (i).GetComponent<SpriteRenderer> ());
			}
		}

		SetSpritesAlphaToZero();
	}

	public virtual void SetSpritesAlphaToZero() {
		for (int i = 0; i < spriteRendererList.Count; i++) {
			Color tempColor = spriteRendererList [i].color;
			tempColor.a = 0.0f;
			spriteRendererList [i].color = tempColor;
		}
	}

	public virtual IEnumerator FadeInSprites() {
		yield return new WaitForEndOfFrame ();

		for (int i = 0; i < 50; i++) {
			for (int j = 0; j < spriteRendererList.Count; j++) {
				Color tempColor = spriteRendererList [j].color;
				tempColor.a += 0.02f;
				// A step that would pass maxAlphaOnSprites is not written, so alpha stops at the
				// last step at or below the limit. For example, a limit of 0.5 halts near 0.5
				// after about 25 steps.
				if (tempColor.a <= maxAlphaOnSprites) {
					spriteRendererList [j].color = tempColor;
				}
			}

			if (Time.deltaTime > 0) {
				yield return new WaitForSeconds (Time.deltaTime);
			} else {
				yield return new WaitForSeconds (0.013f);
			}
		}
	}

	public virtual IEnumerator FadeOutSprites() {
		yield return new WaitForEndOfFrame ();

		for (int i = 0; i < 50; i++) {
			for (int j = 0; j < spriteRendererList.Count; j++) {
				Color tempColor = spriteRendererList [j].color;
				tempColor.a -= 0.02f;
				spriteRendererList [j].color = tempColor;
			}

			if (Time.deltaTime > 0) {
				yield return new WaitForSeconds (Time.deltaTime);
			} else {
				yield return new WaitForSeconds (0.013f);
			}
		}

		for (int i = 0; i < spriteRendererList.Count; i++) {
			spriteRendererList [i].enabled = false;
		}
	}
}
