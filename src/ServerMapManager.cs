/*
 * Loads tank, chest and weapon lists from the server after each successful login and raises
 * OnServerMapsInitialized once all three have arrived. The three requests run independently. Each
 * response is deserialized from JSON and stored through a private setter that counts assignments,
 * so the event fires on the third assignment whatever order the responses come in.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServerMapManager : SingletonMonoBehaviour<ServerMapManager>
{
    public static Action OnServerMapsInitialized;

    private int initializeCounter;

    private List<TankInfoMessage> tanks = new List<TankInfoMessage>();
    private List<ChestInfoMessage> chests = new List<ChestInfoMessage>();
    private List<WeaponInfoMessage> weapons = new List<WeaponInfoMessage>();

    public List<TankInfoMessage> Tanks
    {
        get { return tanks; }
        // The counter is only ever incremented, so the event fires on the third assignment overall
        // and not again after later logins.
        private set { tanks = value; initializeCounter++; if (initializeCounter == 3 && OnServerMapsInitialized != null) OnServerMapsInitialized(); }
    }
    public List<ChestInfoMessage> Chests
    {
        get { return chests; }
        private set { chests = value; initializeCounter++; if (initializeCounter == 3 && OnServerMapsInitialized != null) OnServerMapsInitialized(); }
    }
    public List<WeaponInfoMessage> Weapons
    {
        get { return weapons; }
        private set { weapons = value; initializeCounter++; if (initializeCounter == 3 && OnServerMapsInitialized != null) OnServerMapsInitialized(); }
    }

    private void OnEnable()
    {
        HTTPRequestManager.OnSuccessfulLogin += HTTPRequestManager_OnSuccessfulLogin;
    }

    private void OnDisable()
    {
        HTTPRequestManager.OnSuccessfulLogin -= HTTPRequestManager_OnSuccessfulLogin;
    }

    private void HTTPRequestManager_OnSuccessfulLogin()
    {
        // No order is assumed between the three requests; completion is tracked only through the
        // setters' shared counter.
        AccountManager.Instance.GetTanksList(
            (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) =>
            {
                Tanks = JsonConvert.DeserializeObject<List<TankInfoMessage>>(response.DataAsText);
            }
        );

        AccountManager.Instance.GetChestList(
            (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) =>
            {
                Chests = JsonConvert.DeserializeObject<List<ChestInfoMessage>>(response.DataAsText);
            }
        );

        AccountManager.Instance.GetWeaponsList(
            (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) =>
            {
                Weapons = JsonConvert.DeserializeObject<List<WeaponInfoMessage>>(response.DataAsText);
            }
        );
    }
}
