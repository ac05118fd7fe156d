/// <summary>
/// One hit's amount, owner name and headshot flag, sent as JSON by DamageAction.
/// </summary>
public class Damage
{
    public float DamageAmount;
    public string DamageOwner;
    public bool isHeadshot;

    public Damage(float Amount, string Owner, bool Headshot)
    {
        DamageAmount = Amount;
        DamageOwner = Owner;
        isHeadshot = Headshot;
    }
}
