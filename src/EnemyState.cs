/*
 * States of DemoBoss's state machine; a new boss starts Idle.
 */
public enum EnemyState
{
    Idle,
    Move,
    Run,
    Dead
}
