/*
 * Contract for an ad-tracking back end: Init receives a GameObject, and the other methods report
 * single player events, with revenue passed as a double.
 */
using UnityEngine;

public interface GameAdTrackerInterface {
    void Init(GameObject go);
    void TrackUserLogin();
    void TrackIslandUpgrade(int islandid);
    void TrackRevenue(double amount);
    void SetCurrency(string currency);
    void TrackGuideStart();
    void TrackGuideEnd();
    void TrackInvite();
    void TrackSendHeart();
    void TrackJoinGroup();
}
