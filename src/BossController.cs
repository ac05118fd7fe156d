/*
 * Relays boss actions across the Photon room. Each public method sends an RPC to all clients,
 * buffered via the server so that late joiners replay it. The matching PunRPC method applies the
 * effect locally: boulder attacks and damage on bossAttack, the fight start on the TriggerEvent,
 * and animator triggers. BoulderAttack and StartBossAction send only from the master client, while
 * DamageAction and SetTrigger send from any caller.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class BossController : MonoBehaviour
{
    [SerializeField] private TriggerEvent _triggerEvent;

    [SerializeField] private bossAttack _bossAttack;

    [SerializeField] private Animator _animator;

    [SerializeField] private PhotonView _View;
    /// <summary>
    /// This reads health from bossAttack, so it reflects damage applied through DamageRPC.
    /// </summary>
    public bool isAlive() {
        return _bossAttack.health > 0;
    }

    
    public void BoulderAttack(List<Vector3> generatedPos, List<int> generatedRocks)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            var bossBoulderAttackData = new BossBoulderAttackData
            {
                generatedPos = generatedPos,
                generatedRocks = generatedRocks
            };

            // The lists are wrapped in a serializable class because JsonUtility serializes objects
            // with fields, not bare lists.
            _View.RPC("BoulderAttackRPC", RpcTarget.AllBufferedViaServer, JsonUtility.ToJson(bossBoulderAttackData));
        }
    }

    [PunRPC]
    private void BoulderAttackRPC(string bossBoulderAttackData)
    {
        var bossBoulderAttackDataInstance = JsonUtility.FromJson<BossBoulderAttackData>(bossBoulderAttackData);
        _bossAttack.Attack3Receiver(bossBoulderAttackDataInstance.generatedPos, bossBoulderAttackDataInstance.generatedRocks);
    }

    /// <summary>
    /// This private container exists only for the JSON round trip, so its field names must match on
    /// both ends.
    /// </summary>
    [System.Serializable]
    private class BossBoulderAttackData
    {
        public List<Vector3> generatedPos;
        public List<int> generatedRocks;
    }

    // Función para aplicar daño al Boss
    public void DamageAction(Damage _Damage)
    {
        // Damage must be serializable by JsonUtility, because DamageAmount and DamageOwner are
        // read back from the JSON on receipt.
        string _SendDamageData = JsonUtility.ToJson(_Damage);
        _View.RPC("DamageRPC", RpcTarget.AllBufferedViaServer, _SendDamageData);
    }

    [PunRPC]
    private void DamageRPC(string _ReceiveDamageData)
    {
        Damage _ReceiveDamage = JsonUtility.FromJson<Damage>(_ReceiveDamageData);

        // Each receiving client records the damage in its own InGameStatsManager before the boss's
        // health is reduced.
        FindObjectOfType<InGameStatsManager>().UpdateDamage(_ReceiveDamage.DamageAmount, _ReceiveDamage.DamageOwner);
        _bossAttack.TakeDamage(_ReceiveDamage.DamageAmount);
    }





    // Función para iniciar la acción del Boss
    public void StartBossAction() {

        if (PhotonNetwork.IsMasterClient) {

            _View.RPC("StartBossActionRPC", RpcTarget.AllBufferedViaServer);
        }
    }

    [PunRPC]
    public void StartBossActionRPC() {

        _triggerEvent.StartBoss ();
    }

    // Set Animator Trigger
    public void SetTrigger(string triggerName) {

        // Unlike the boulder and start calls there is no master check here, so every caller's
        // trigger is sent, buffered and replayed.
        _View.RPC("SetTriggerRPC", RpcTarget.AllBufferedViaServer, triggerName);
    }

    [PunRPC]
    public void SetTriggerRPC(string triggerName) {

        _animator.SetTrigger(triggerName);
    }
}
