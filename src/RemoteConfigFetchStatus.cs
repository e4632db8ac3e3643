using UnityEngine;
    //
    // Summary:
    //     Possible results of an asynchronous Firebase.RemoteConfig.FetchAsync() call.
    public enum RemoteConfigFetchStatus
    {
        // Summary:
        //     No fetch has yet been run against the back-end.
        NoFetchYet = 0,
        //
        // Summary:
        //     The call to Firebase.RemoteConfig.FetchAsync() successfully completed.
        Success = 1,
        //
        // Summary:
        //     The call to Firebase.RemoteConfig.FetchAsync() did not complete successfully.
        //     Note that this means no information could be retrieved from the back-end, causing
        //     any results - even those with no expiration - not to be applied.
        Failure = 2,
        //
        // Summary:
        //     The call to Firebase.RemoteConfig.FetchAsync() failed because too many FetchAsync()
        //     calls have been made in an hour.
        Throttled = 3,
    }
