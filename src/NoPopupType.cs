/*
 * Failure popup kinds: no network, no server connection, no video or no response.
 */
using UnityEngine;

public enum NoPopupType
{
    NoNetwork,
    NoServerConnect,
    NoVideo,
    NoResponce
}
