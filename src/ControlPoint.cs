/*
 * Scores a capture zone, but only on the client whose current player reports _IsMaster(). Each
 * frame it collects living Player-tagged colliders within one unit. When only one team is present,
 * it tints the particles and calls ControlPointAction on the first listed player, at most once
 * every 0.25 seconds. An empty zone turns yellow, while a contested zone keeps its last color and
 * does not score.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlPoint : MonoBehaviour
{
     // Objeto que contiene más scripts
    public MatchManager _MatchManager;
    public LayerMask _LayerMask;
    public ParticleSystem _ZoneParticles;
    public List<PhotonPlayerController> _PlaywersInContact;
    bool _CanScore = true;

    void Update()
    {
        if (_MatchManager._CurrentPlayer && _MatchManager._CurrentPlayer._IsMaster())
        {
            // The list is rebuilt every frame, so players who leave or die drop out of it.
            _PlaywersInContact = new List<PhotonPlayerController>();
            Collider[] colliders = Physics.OverlapSphere(transform.position, 1f, _LayerMask);

            foreach (var item in colliders)
            {
                // Health must sit on the collider's own object. Each matching collider is added
                // separately, so a player with two such colliders is listed twice.
                if (item.tag == "Player" && item.GetComponent<Health>().isAlive())
                {
                    _PlaywersInContact.Add(item.GetComponentInParent<PhotonPlayerController>());
                }
            }

            if (_PlaywersInContact.Count > 0)
            {
                Check();
            }
            else _ZoneParticles.startColor = Color.yellow;
        }
    }

    void Check() {

        int _TeamOneInContact = 0;
        int _TeamTwoInContact = 0;

        for (int i = 0; i < _PlaywersInContact.Count; i++)
        {
            if (_PlaywersInContact.ToArray()[i].GetTeam() == 1) {

                _TeamOneInContact ++;
            }
            else if (_PlaywersInContact.ToArray()[i].GetTeam() == 2) {

                _TeamTwoInContact ++;
            }
        }

        // Scoring happens only when exactly one of team 1 or team 2 is present. For example, 2
        // against 0 scores and 1 against 1 does not, and players of any other team number are not
        // counted.
        if ((_TeamOneInContact != 0 && _TeamTwoInContact == 0) || (_TeamOneInContact == 0 && _TeamTwoInContact != 0)) {

            // Green marks team one holding the zone and red marks team two.
            _ZoneParticles.startColor = _TeamOneInContact > _TeamTwoInContact ? Color.green : Color.red;
            if (_CanScore) {
                
                _CanScore = false;
                // The first collider's player gets the action, so which player that is depends on
                // overlap order.
                _PlaywersInContact.ToArray()[0].ControlPointAction();
                // The flag plus this delay allow one score call per 0.25 seconds, about four per
                // second while the zone is held.
                Invoke ("ResetCapacityToScore", 0.25f);
            }
            
        }  
    } 

    void ResetCapacityToScore () {

        _CanScore = true;
    }
}
