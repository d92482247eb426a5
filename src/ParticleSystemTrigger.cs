/*
 * Keeps a particle system stopped from Awake until the first Player-tagged collider enters its
 * trigger or the play flag is set. The trigger starts it only once, while play restarts it on
 * every frame it is not playing.
 */
using UnityEngine;

[RequireComponent( typeof( ParticleSystem ) )]
public class ParticleSystemTrigger : MonoBehaviour 
{
	public bool play=false;
	private bool _trigger;
	private ParticleSystem _shuriken;
	public void Awake()
	{
		_shuriken=GetComponent<ParticleSystem>();
		_shuriken.Stop();
	}

	public void OnTriggerEnter(Collider col)
	{
		if(_trigger==false)
		{
			if(col.gameObject.tag=="Player")
			{
				_shuriken.Play();
				_trigger=true;
				
			}
		}
	}

        void Update()
        {
                if(play)
                PlayParticle();
        }


	public void PlayParticle()
	{
		if(!_shuriken.isPlaying)
		{
			_shuriken.Play();
		}

	}


}
