// Jobs 30 and 31: capture the flag and control point in the match scene, with its flag bases and control point, on the
// master client (River, team two) with remote players of both teams; and the revive wave of both modes.
using System.Linq;
using UnityEngine;
using Xunit;

public class ObjectiveTests : MatchTest
{
    /// <summary>
    /// Played compares each sound's clip with these instances by reference, so the win and lose
    /// clips wired into both bases tell which sound a base played.
    /// </summary>
    private readonly AudioClip win = Clip("FlagWin"), lose = Clip("FlagLose");
    private FlagBase[] bases;
    private ControlPoint point;
    private PhotonPlayerController river, ash, bo, cy;

    protected override void Furnish(MatchTypes type)
    {
        // bases[0] belongs to team one and sits at TeamOne, bases[1] to team two at TeamTwo; the
        // tests index them by team minus one.
        bases = new[] { 1, 2 }.Select(team =>
        {
            BoxCollider zone = Add<BoxCollider>("FlagBase" + team);
            (zone.tag, zone.isTrigger, zone.transform.position) = ("FlagBase", true, team == 1 ? TeamOne : TeamTwo);
            // Each base's flag is a child object named Flag under its zone, which the asserts read
            // to see whether the flag is home.
            return Wire(zone.gameObject.AddComponent<FlagBase>(), ("_TeamID", team), ("_MatchManager", match), ("_FlagObject", Go("Flag", zone)),
                ("_LoseSound", lose), ("_WinSound", win));
        }).ToArray();
        match._FlagZones = bases.Select(b => b.gameObject).ToArray();
        // A mask of ~0 has every bit set, so a body on any layer counts as inside the control
        // point.
        point = Wire(match._ControlPoint.AddComponent<ControlPoint>(), ("_MatchManager", match), ("_LayerMask", (LayerMask)~0),
            ("_ZoneParticles", Add<ParticleSystem>("Zone", match._ControlPoint)));
    }

    /// <summary>Loads the match with <paramref name="remotes"/> of Ash (team one), Bo (team two) and Cy (team one)
    /// beside the local River (team two).</summary>
    private void Load(MatchTypes type, int remotes)
    {
        // Take keeps the first remotes names, so 1 loads Ash alone and 2 loads Ash and Bo.
        string[] nicks = new[] { "Ash", "Bo", "Cy" }.Take(remotes).ToArray();
        LoadMatch(type, nicks);
        EngineHost.Step();
        // Only index 1 (Bo) spawns at TeamTwo. The two nulls keep indexes 1 and 2 valid with fewer
        // remotes: one remote gives [Ash, null, null], so bo and cy stay null.
        PhotonPlayerController[] players = nicks.Select((nick, i) => Spawn(nick, i == 1 ? TeamTwo : TeamOne)).Append(null).Append(null).ToArray();
        (river, ash, bo, cy) = (Local, players[0], players[1], players[2]);
    }

    /// <summary>
    /// The CharacterController is the collider fed to the trigger and collision calls.
    /// </summary>
    private static Collider Body(PhotonPlayerController player) => Of<CharacterController>(player);
    private static PlayerFlagManager Flags(PhotonPlayerController player) => player.GetComponent<PlayerFlagManager>();
    private static void Touch(FlagBase flagBase, PhotonPlayerController player) => EngineHost.Trigger("OnTriggerEnter", flagBase.GetComponent<Collider>(), Body(player));
    private static void Touch(FlagItem flag, PhotonPlayerController player) => EngineHost.Collide("OnCollisionEnter", flag._Collider, Body(player));
    /// <summary>
    /// 1000 damage is far above the 100 health a revived player is expected to have, so the hit
    /// kills.
    /// </summary>
    private static void Kill(PhotonPlayerController player) => Of<Health>(player).TakeDamage(new Damage(1000, "Bo", false));
    private static bool Played(AudioClip clip) => Object.FindObjectsOfType<SoundObject>().Any(s => s._AudioPlayer.clip == clip);

    [Fact]
    public void CaptureTheFlag()
    {
        Load(MatchTypes.CaptureFlag, 3);
        Assert.True(bases.All(b => b.gameObject.activeSelf) && match.ScoreObject.activeSelf);
        Assert.False(match._ControlPoint.activeSelf);

        // Ash's own flag item is cached before the pickup, so later asserts can follow that item
        // while it is carried, dropped and returned.
        FlagItem carried = Flags(ash)._FlagItem;
        // Ash (team one) touches team two's base. River is on team two, so the local player should
        // hear the lose clip and that base's flag should hide.
        Touch(bases[1], ash);
        Assert.True(Flags(ash).HasFlag() && carried.gameObject.activeSelf && Played(lose));
        Assert.False(bases[1]._FlagObject.activeSelf);
        // Cy is Ash's team-mate, and with the flag already taken the same base gives Cy nothing.
        Touch(bases[1], cy);
        Assert.False(Flags(cy).HasFlag());
        // Scoring at Ash's own base shows green 0 (River's team two) against red 1 and puts the
        // enemy flag back at its base.
        Touch(bases[0], ash);
        Assert.Equal("<color=green>0</color><color=red>1</color>", ui.textScore.text);
        Assert.True(Played(Get<AudioClip>(match, "_ScoreSound")) && bases[1]._FlagObject.activeSelf);
        Assert.False(Flags(ash).HasFlag() || carried.gameObject.activeSelf);

        // A carrier who dies drops the flag; a team-mate picks it up, an enemy sends it home.
        Touch(bases[1], cy);
        // Cy took the flag, since it was home again. Dying should unparent Cy's item and switch on
        // its collider and non-kinematic body.
        Kill(cy);
        FlagItem dropped = Flags(cy)._FlagItem;
        Assert.True(dropped.transform.parent == null && dropped._Collider.enabled && !dropped._Rigidbody.isKinematic);
        Assert.False(Flags(cy).HasFlag());
        // Ash, Cy's team-mate, touches the dropped item: Ash's own item shows as carried and Cy's
        // dropped one hides.
        Touch(dropped, ash);
        Assert.True(Flags(ash).HasFlag() && carried.gameObject.activeSelf);
        Assert.False(dropped.gameObject.activeSelf);
        Kill(ash);
        // Bo owns the flag (team two), so touching it sends it home: the base shows its flag and
        // Ash's item stays under Ash, hidden, with its collider off.
        Touch(carried, bo);
        Assert.True(bases[1]._FlagObject.activeSelf && carried.transform.parent == ash.transform);
        Assert.False(carried.gameObject.activeSelf || carried._Collider.enabled);

        // Left alone, a dropped flag goes home after ten seconds.
        Touch(bases[0], river);
        // River takes team one's flag, the local team's gain, so the win clip plays.
        Assert.True(Played(win));
        Kill(river);
        // River's death drops the flag. At 9.9 s it is still away, and 0.2 s more crosses the
        // ten-second return.
        EngineHost.StepSeconds(9.9f);
        Assert.False(bases[0]._FlagObject.activeSelf);
        EngineHost.StepSeconds(0.2f);
        Assert.True(bases[0]._FlagObject.activeSelf);
        Assert.False(Flags(river)._FlagItem.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("Bo", "YOUR TEAM WINS", "<color=green>5</color><color=red>0</color>")]
    [InlineData("Ash", "YOUR TEAM LOSE", "<color=green>0</color><color=red>5</color>")]
    public void FiveFlagPointsEndTheMatch(string scorer, string result, string banner)
    {
        Load(MatchTypes.CaptureFlag, 2);
        // Bo is on River's team (green) and Ash on the enemy's (red), which is why the banners
        // mirror each other.
        PhotonPlayerController player = scorer == "Bo" ? bo : ash;
        // Six trips where five points should end the match, and the banner still reads 5, so
        // scoring is expected to stop at five.
        for (int i = 0; i < 6; i++)
        {
            // bases[2 - team] is the enemy base (team two gives bases[0]), and bases[team - 1]
            // below is the scorer's own.
            Touch(bases[2 - player.GetTeam()], player);
            Touch(bases[player.GetTeam() - 1], player);
        }
        Assert.Equal(banner, ui.textScore.text);
        Assert.False(Flags(player).HasFlag());
        // The result text is expected only after just over two seconds.
        EngineHost.StepSeconds(2.1f);
        Assert.Equal(result, finish._MainResultText.text);
    }

    [Fact]
    public void ControlPointMode()
    {
        Load(MatchTypes.ControlPoint, 1);
        Assert.True(match._ControlPoint.activeSelf && match.ScoreObject.activeSelf);
        Assert.DoesNotContain(bases, b => b.gameObject.activeSelf);
        // One frame with nobody on the point leaves its particles yellow.
        EngineHost.Step();
        Assert.Equal(Color.yellow, point._ZoneParticles.startColor);

        // At 1.6 units Ash stays outside the zone (still yellow), and at 0.9 Ash is inside: in one
        // second the enemy gains 4 points and the colour turns green.
        ash.transform.position = new Vector3(0, 0, 1.6f);
        EngineHost.StepSeconds(1);
        Assert.Equal(Color.yellow, point._ZoneParticles.startColor);
        ash.transform.position = new Vector3(0.9f, 0, 0);
        EngineHost.StepSeconds(1);
        Assert.Equal(Color.green, point._ZoneParticles.startColor);
        Assert.Equal((0, 4), (Get<int>(match, "_MyTeamPoints"), Get<int>(match, "_EnemyTeamPoints")));
        Assert.Equal("<color=green>0</color><color=red>4</color>", ui.textScore.text);

        // River joins Ash on the point, and with both teams present neither score moves.
        river.transform.position = Vector3.zero;
        EngineHost.StepSeconds(1);
        Assert.Equal((0, 4), (Get<int>(match, "_MyTeamPoints"), Get<int>(match, "_EnemyTeamPoints")));

        // With Ash dead, River holds the point alone: the colour turns red and River's team gains
        // its first 4.
        Kill(ash);
        EngineHost.StepSeconds(1);
        Assert.Equal(Color.red, point._ZoneParticles.startColor);
        Assert.Equal((4, 4), (Get<int>(match, "_MyTeamPoints"), Get<int>(match, "_EnemyTeamPoints")));
        // Ash waits at the spawn, away from the point, so River holds it until the match ends with
        // River's team at 250.
        ash.transform.position = TeamOne;
        Assert.True(EngineHost.StepUntil(() => finish._MainResultText.text == "YOUR TEAM WINS", 80));
        Assert.Equal(250, Get<int>(match, "_MyTeamPoints"));
    }

    [Theory]
    [InlineData(MatchTypes.CaptureFlag)]
    [InlineData(MatchTypes.ControlPoint)]
    public void DeadPlayersComeBackInTheReviveWave(MatchTypes type)
    {
        Load(type, 1);
        Kill(ash);
        // River is moved while alive, to check that the wave leaves living players where they are.
        river.transform.position = Vector3.forward * 5;
        // Ash is still dead 29 s after the kill and alive at 100 health 1.1 s later.
        EngineHost.StepSeconds(29);
        Assert.False(Of<Health>(ash).isAlive());
        EngineHost.StepSeconds(1.1f);
        Assert.True(Of<Health>(ash).isAlive());
        Assert.Equal(100, Of<Health>(ash).currentHealth);
        Assert.Equal(Vector3.forward * 5, river.transform.position);

        // River dies about 30 s after load. Dead at 29 s more and alive 1 s after that, River
        // comes back at TeamTwo, which fits waves about every 30 seconds rather than a delay timed
        // from each death.
        Kill(river);
        EngineHost.StepSeconds(29);
        Assert.False(Of<Health>(river).isAlive());
        EngineHost.StepSeconds(1);
        Assert.True(Of<Health>(river).isAlive());
        Assert.Equal(TeamTwo, river.transform.position);
    }
}
