/*
 * When a collider tagged Player enters this trigger, queues the player's configured explosion
 * attack on its attack control; Explosion can also be called directly.
 */
using UnityEngine;

public class ExplosionAttackOnTrigger : MonoBehaviour
{
	private void OnTriggerEnter(Collider other){
		if (other.gameObject.CompareTag("Player")){
			Explosion();
		}
	}

	public void Explosion(){
		GolemConfigSO.AttackData attackData = Player.Current.GolemConfig.explosionAttack;
        CharacterAttackUserControl.AttackInfo explosionAttack = new CharacterAttackUserControl.AttackInfo( attackData, false);
        Player.Current.attackControl.EnqueueAttack(explosionAttack);
    }
}
