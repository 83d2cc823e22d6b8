/*
 * Each time it is enabled, waits TimeToDestroy seconds, then fades its material to transparent
 * over 2 seconds with DOTween and destroys its GameObject.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecalBehaviour : MonoBehaviour
{
    public List<Sprite> Sprites = new List<Sprite>();
    public float TimeToDestroy = 5;

    private void OnEnable()
    {
        StartCoroutine(WaitAndDestroy());
    }

    public Sprite GetRandomSprite()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can
        // come out.
        return Sprites[Random.Range(0, Sprites.Count)];
    }

    private IEnumerator WaitAndDestroy()
    {
        yield return new WaitForSeconds(TimeToDestroy);
        transform.GetComponent<MeshRenderer>().material.DOFade(0, 2).OnComplete(() => Destroy(gameObject));
    }
}
