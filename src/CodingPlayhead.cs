/*
 * While enabled, spawns a particle every 0.05 seconds of frame time near this object, then fades
 * it in and out and destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class CodingPlayhead : MonoBehaviour
{
	public GameObject ParticlePrefab;
	public bool isEnabled = false;
	
	private float particleTimer = 0;
	private float particleTime = 0.05f;
	
	// Update is called once per frame
	void Update ()
	{
		if(isEnabled)
		{
			particleTimer += Time.deltaTime;
			// Resetting to zero instead of subtracting gives at most one particle per frame.
			if(particleTimer > particleTime)
			{
				particleTimer = 0;
				CreateParticle();
			}
		}
	}
	
	private void CreateParticle()
	{
		GameObject particle = (GameObject)Instantiate(ParticlePrefab);
		particle.name = "Particle";
		particle.transform.SetParent(transform.parent);
		// Integer Range excludes its maximum, so x shifts -100..99 and y -400..399.
		particle.transform.position = new Vector3(transform.position.x + Random.Range(-100, 100), transform.position.y + Random.Range(-400, 400), transform.position.z - 0.1f);
		particle.transform.localScale = Vector3.one * Random.Range(0.3f, 1f);
		particle.transform.DOLocalRotate(new Vector3(0,0, Random.Range(-360, 360)), 1).SetEase(Ease.InOutSine);
		
		tk2dSprite sprite = particle.GetComponent<tk2dSprite>();
		// Picks particle1 through particle4.
		sprite.SetSprite("particle" + Random.Range(1, 5));
		sprite.color = new Color(1, 1, 1, 0);
		
		// Alpha rises 0 to 0.1 over 0.5 s, yoyos back, then the object is destroyed.
		DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0.1f, 0.5f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).OnComplete(() => {
			DestroyObject(particle);
		});
	}
}
