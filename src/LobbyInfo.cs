/*
 * Describes one lobby entry: a host id, up to three guest user ids, the chosen quest and location,
 * an invite code, a filter tag and a campaign icon. The room list models collect these entries in
 * lists.
 */
using UnityEngine;

[System.Serializable]
public class LobbyInfo
{
    public class QuestInfo
    {
        public int questId;
        public string name;
        public string clearRequirement;
        public int teamBp;
        public int difficulty;
    }

    public class LocationInfo
    {
        public int locationId;
        public int areaId;
        public string name;
        public string bgImg;
        public string bannerImg;
        public int secretFlag;
        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public string campaignStampPath = string.Empty;
    }

    public class CampaignIconInfo
    {
        /// <summary>
        /// Defaults to -1 rather than 0 when no value is assigned.
        /// </summary>
        public int campaignIconId = -1;
    }

    public int hostUserId;
    public int guestUserId1;
    public int guestUserId2;
    public int guestUserId3;
    public string bpName;
    public int gameType;

    public QuestInfo questInfo;
    public LocationInfo locationInfo;
    public string inviteCode;
    public int filterTag;
    public CampaignIconInfo campaignIcon;
}
