/*
 * The match modes the menu sets in MatchSettings. Health.Death schedules revives only for the mode whose
 * value is 0, and only DeathMatch (first to ten kills) needs them, so DeathMatch is 0.
 */
public enum MatchTypes
{
    DeathMatch,
    TeamDeathMatch,
    CaptureFlag,
    ControlPoint,
    BossFight,
    SoloVsAi,
    GmmrUnrank,
    Versus,
    Ganadora
}
