/*
 * When a Player-tagged collider enters this trigger, queues the player's configured grab attack;
 * Grab can also be called directly.
 */
using UnityEngine;

public class GrabAttackOnTrigger : MonoBehaviour{
	private void OnTriggerEnter(Collider other){
		if (other.gameObject.CompareTag("Player")){
			Grab();
		}
	}

	public void Grab(){
		GolemConfigSO.AttackData attackData = Player.Current.GolemConfig.grabAttack;
        CharacterAttackUserControl.AttackInfo grabAttack = new CharacterAttackUserControl.AttackInfo( attackData, false);
        Player.Current.attackControl.EnqueueAttack(grabAttack);
    }
}
