/*
 * Holds the localId and idToken copied by field name from a sign-up response.
 */
using UnityEngine;

public class SignResponse : MonoBehaviour
{
    public string localId;
    public string idToken;

}
