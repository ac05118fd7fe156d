// Stand-in for UnityEngine.SocialPlatforms.Impl (the engine's social platform types): only so the namespace a script
// imports exists; no social platform is used.
namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile
    {
    }
}
