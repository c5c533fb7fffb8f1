/*
 * Builds the coop quest detail popup from a prefab and fills it from a location, a quest, room
 * tags and the owner's room slot. OpenDialog and OpenEventDialog differ only in the prefab they
 * load: each instantiates it, runs Open and reparents it under the caller's transform. Open fills
 * the owner, tag, monster info and quest text right away. The help icon, banner, campaign stamp
 * and background art arrive later through ResourceManager async callbacks registered with this
 * component as owner. Those callbacks first check that the component still exists, and OnDestroy
 * runs Unload to release what the dialog spawned or requested.
 */
using System;
using System.Collections.Generic;
using App;
using UnityEngine;

namespace CoopPortal
{
    public class QuestDetailDialog : MonoBehaviour
    {
        /// <summary>
        /// Resources paths for the standard and event variants of the dialog prefab; both prefabs
        /// must carry this component on their root object.
        /// </summary>
        public const string AssetPath = "UI/Prefabs/Coop/QuestDetailDialog";
        public const string EventAssetPath = "UI/Prefabs/Coop/EventQuestDetailDialog";

        // - constants
        private const string FaceIconPath = "UI/Prefabs/UI_UnitListItem";

        // - inspecter
        [SerializeField]
        private UITexture m_Banner;

        /// <summary>
        /// Parent for the campaign stamp instantiated in SetupEventBanner.
        /// </summary>
        [SerializeField]
        private Transform m_StampRoot;

        [SerializeField]
        private GameObject m_MonsterInfoRoot;

        /// <summary>
        /// Background art slots: SetupLocationBg fills them one per path in order, and
        /// SetupLocationPrefab uses only element 0 and hides the rest.
        /// </summary>
        [SerializeField]
        private UITexture[] m_EventArts;

        [SerializeField]
        private UIButton m_HelpButton;

        [SerializeField]
        private UISprite m_HelpSprite;

        [SerializeField]
        private UITexture m_HelpTexture;

        /// <summary>
        /// Tag slots filled in order by SetupTag; the array length is the number of room tags this
        /// dialog can show.
        /// </summary>
        [SerializeField]
        private RoomQuestInfo.Tag[] m_RoomTagList = new RoomQuestInfo.Tag[0];

        [SerializeField]
        private UI_DifficultInfo m_DifficultInfo;

        [SerializeField]
        private UILabel m_QuestName;

        [SerializeField]
        private UIGrid m_DetailGrid;

        [SerializeField]
        private UILabel m_RestrictText;

        [SerializeField]
        private UILabel m_ClearText;

        [SerializeField]
        private UILabel m_BPText;

        [SerializeField]
        private Transform m_UnitIconRoot;

        [SerializeField]
        private UILabel m_UserName;

        [SerializeField]
        private UILabel m_UserRank;

        [SerializeField]
        private UILabel m_UserComment;

        // - member
        private GameObject m_CampaignStamp;

        /// <summary>
        /// Relative help path saved by SetupHelp; OnClickHelp prefixes it with the app host and
        /// does nothing while it is null or empty.
        /// </summary>
        private string m_HelpURL;

        /// <summary>
        /// The single owner face icon currently spawned; SetupFaceIconList replaces it and Unload
        /// destroys it.
        /// </summary>
        private UI_UnitListItem m_FaceIcon;

        private Action m_OnClose;

        /// <summary>
        /// Render target for the location prefab's BGCamera, created at 1024x512 and shown through
        /// m_EventArts[0].
        /// </summary>
        private RenderTexture m_renderTexture;

        /// <summary>
        /// Location prefab instance parented under OutGameManager rather than this dialog, so it
        /// has to be destroyed explicitly, both before a reload and in Unload.
        /// </summary>
        private GameObject m_locationPrefab;
        
        /// <summary>
        /// Open runs before reparenting, so setup works on the new instance while it still sits at
        /// the scene root; SetParent with false keeps its local position, rotation and scale.
        /// </summary>
        static public QuestDetailDialog OpenDialog(LocationModel location,
                                                   RoomTag[] tagList,
                                                   QuestModel quest,
                                                   RoomSlotModel ownerSlot,
                                                   Transform parent)
        {
            var asset = Resources.Load(AssetPath);
            var root = (GameObject)GameObject.Instantiate(asset);
            var dialog = root.GetComponent<QuestDetailDialog>();

            dialog.Open(location, tagList, quest, ownerSlot);

            dialog.transform.SetParent(parent, false);
            return dialog;
        }

        /// <summary>
        /// Same flow as OpenDialog with the event prefab, whose serialized references can differ;
        /// several setup steps return early when their reference is null.
        /// </summary>
        static public QuestDetailDialog OpenEventDialog(LocationModel location,
                                                        RoomTag[] tagList,
                                                        QuestModel quest,
                                                        RoomSlotModel ownerSlot,
                                                        Transform parent)
        {
            var asset = Resources.Load(EventAssetPath);
            var root = (GameObject)GameObject.Instantiate(asset);
            var dialog = root.GetComponent<QuestDetailDialog>();

            dialog.Open(location, tagList, quest, ownerSlot);

            dialog.transform.SetParent(parent, false);

            return dialog;
        }

        /// <summary>
        /// A location prefab path starting with Location/Prefab takes priority over the background
        /// image list; when neither applies, the art slots stay as authored in the prefab.
        /// </summary>
        public void Open(LocationModel location, RoomTag[] tagList, QuestModel quest, RoomSlotModel ownerSlot)
        {
            // The header label is found by child path and overwritten with a fixed text only when
            // that child exists, so variants without it are left alone.
            var dialogLabel = base.transform.FindChild("Dialog/Label");
            if (dialogLabel != null)
            {
                dialogLabel.GetComponent<UILabel>().text = "퀘스트 설명";
            }

            this.SetupOwner(ownerSlot);
            this.SetupTag(tagList);
            this.SetupMonsterInfo(quest);
            this.SetupQuest(quest);
            this.SetupHelp(location);
            this.SetupEventBanner(location);

            var bgPathList = location.LocationBGPaths;

            if (location.LocationPrefabPath.StartsWith("Location/Prefab"))
            {
                this.SetupLocationPrefab(location.LocationPrefabPath);
            }
            else
            if (Util.Size(bgPathList) > 0)
            {
                this.SetupLocationBg(bgPathList);
            }
        }

        // header
        private void SetupTag(RoomTag[] tags)
        {
            // reset
            for (int i = 0; i < m_RoomTagList.Length; ++i)
            {
                // Clearing every slot first keeps slots past tags.Length empty; for example, 4
                // slots and 2 tags leave slots 2 and 3 cleared.
                m_RoomTagList[i].Clear();
            }

            // setup
            for (int i = 0; i < tags.Length; ++i)
            {
                m_RoomTagList[i].Set(tags[i]);
            }
        }

        private void SetupHelp(LocationModel location)
        {
            // A variant without a help button skips help setup entirely, and m_HelpURL stays
            // unset.
            if (m_HelpButton == null)
            {
                return;
            }

            // With no help URL the button is hidden, so OnClickHelp cannot be reached from it.
            if (string.IsNullOrEmpty(location.HelpURL))
            {
                m_HelpButton.gameObject.SetActive(false);
                return;
            }

            m_HelpURL = location.HelpURL;

            // Without a custom icon name the built-in sprite is shown at once; otherwise the icon
            // texture is loaded and the button is activated only when that load completes.
            if (string.IsNullOrEmpty(location.HelpIconName))
            {
                m_HelpButton.gameObject.SetActive(true);
                m_HelpTexture.enabled = false;
                m_HelpSprite.enabled = true;
            }
            else
            {
                var assetPath = location.GetHelpIconImagePath();
                Singleton<ResourceManager>.I.LoadAsyncRequest
                (
                    assetPath,
                    this,
                    (asset) => {
                        // Unity's overloaded == treats a destroyed component as null, so a load
                        // that finishes after the dialog closed does nothing.
                        if (this == null)
                        {
                            return;
                        }
                        // A failed icon load falls back to the sprite, the same as having no icon
                        // name.
                        if (asset == null || asset.asset == null)
                        {
                            m_HelpButton.gameObject.SetActive(true);
                            m_HelpTexture.enabled = false;
                            m_HelpSprite.enabled = true;
                        }
                        else
                        {
                            m_HelpButton.gameObject.SetActive(true);
                            m_HelpTexture.mainTexture = asset.asset as Texture2D;
                        }
                    },
                    true, false, true
                );
            }
        }

        private void SetupEventBanner(LocationModel location)
        {
            // The banner is always requested; the stamp path is added only when it is set, so the
            // batch holds one or two paths.
            var assetPathList = new List<string>(2);
            assetPathList.Add(location.BannerImagePath);

            if (!String.IsNullOrEmpty(location.NoOffsetCampaignStampPath))
                assetPathList.Add(location.NoOffsetCampaignStampPath);

            Singleton<ResourceManager>.I.LoadAsyncRequest
            (
                assetPathList,
                this,
                (asset) =>
                {
                    if (this == null)
                        return;

                    // Any error on the batch drops both the banner and the stamp.
                    if (asset == null || asset.Error != App.Network.Error.NONE)
                        return;

                    if (asset.results.ContainsKey(location.BannerImagePath))
                        m_Banner.mainTexture = asset.results[location.BannerImagePath].asset as Texture2D;

                    // ContainsKey also covers a stamp path that was never requested. The stamp is
                    // instantiated only when the prefab has event art slots.
                    if (asset.results.ContainsKey(location.NoOffsetCampaignStampPath)
                        && Util.Size(m_EventArts)>0 )
                    {
                        var assetFrame = asset.results[location.NoOffsetCampaignStampPath].asset;
                        m_CampaignStamp = (GameObject)GameObject.Instantiate(assetFrame);
                        m_CampaignStamp.transform.SetParent(m_StampRoot, false);
                    }
                },
                true, false, true
            );
        }

        private void SetupLocationPrefab(string path)
        {
            Singleton<ResourceManager>.I.LoadAsyncRequest
            (
                path,
                this,
                (asset) => {
                    if (!this)
                    {
                        return;
                    }
                    if (asset == null || asset.Error != App.Network.Error.NONE)
                    {
                        return;
                    }

                    // Destroying the previous render texture and prefab before creating new ones
                    // keeps a repeated load on the same dialog from leaving the first set behind.
                    if (m_renderTexture)
                    {
                        Destroy(m_renderTexture);
                    }
                    m_renderTexture = new RenderTexture(1024, 512, 24, RenderTextureFormat.ARGB32);

                    if (m_locationPrefab)
                    {
                        Destroy(m_locationPrefab);
                    }
                    m_locationPrefab = (GameObject)Instantiate(asset.asset);
                    m_locationPrefab.transform.SetParent(Singleton<OutGameManager>.I.transform, false);
                    // The location prefab must contain a child named BGCamera with a Camera. Its
                    // viewport rect is saved and written back around the targetTexture assignment,
                    // so the camera keeps the same rect.
                    var cameraBg = m_locationPrefab.transform.FindChild("BGCamera").GetComponent<Camera>();
                    var rect = cameraBg.rect;
                    cameraBg.targetTexture = m_renderTexture;
                    cameraBg.rect = rect;
                    // Needs at least one art slot: the camera output is shown in slot 0 and every
                    // other slot is hidden.
                    m_EventArts[0].mainTexture = m_renderTexture;
                    m_EventArts[0].gameObject.SetActive(true);

                    for (int i = 1; i < Util.Size(m_EventArts); ++i)
                    {
                        m_EventArts[i].gameObject.SetActive(false);
                    }
                },
                true, false, true
            );
        }

        private void SetupLocationBg(List<string> paths)
        {
            Singleton<ResourceManager>.I.LoadAsyncRequest
            (
                paths,
                this,
                (asset) => {
                    if (!this)
                    {
                        return;
                    }
                    if (asset == null || asset.Error != App.Network.Error.NONE)
                    {
                        return;
                    }

                    // Slot i shows paths[i]; a slot with no matching path or loaded result is
                    // hidden. For example, 3 slots and 2 paths show slots 0 and 1 and hide slot 2.
                    for (int i = 0; i < Util.Size(m_EventArts); ++i)
                    {
                        if (i < Util.Size(paths) && asset.results.ContainsKey(paths[i]))
                        {
                            m_EventArts[i].mainTexture = (asset.results[paths[i]].asset as Texture2D);
                            m_EventArts[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            m_EventArts[i].gameObject.SetActive(false);
                        }
                    }
                },
                true, false, true
            );
        }
        
        // monster info
        private QuestModel.Param m_MonsterInfoCache = new QuestModel.Param();

        /// <summary>
        /// Copies the quest's monsters and restriction into a private Param, so OnClickMonsterInfo
        /// can open the monster list later. The monster info root is shown only when there is at
        /// least one monster.
        /// </summary>
        private void SetupMonsterInfo(QuestModel quest)
        {
            if (m_MonsterInfoRoot != null)
            {
                // Cleared before refilling so that reopening with another quest does not append to
                // the old list.
                m_MonsterInfoCache.monsterData.Clear();

                var show = (quest != null && quest.result.monsterData != null && quest.result.monsterData.Count > 0);
                if (show)
                {
                    m_MonsterInfoRoot.SetActive(true);
                    m_MonsterInfoCache.monsterData.AddRange(quest.result.monsterData);
                }
                else
                {
                    m_MonsterInfoRoot.SetActive(false);
                }

                m_MonsterInfoCache.restrict = quest.result.restrict;
            }
        }

        // body
        private void SetupQuest(QuestModel quest)
        {
            // Fills the quest body labels from quest.result; the detail grid is repositioned only
            // after every label has been set.
            m_DifficultInfo.SetDifficulty(quest.Difficulty);

            // name
            m_QuestName.text = quest.result.name;

            // restrict condition
            if (quest.result.restrict != null)
            {
                // The restriction text is appended in red using NGUI color markup. Without a
                // restriction the label is hidden instead of being left empty.
                var msgRestrict = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.COOP_QUEST_DETAIL_RESTRICT) + "[ff0000]{0}[-]";
                m_RestrictText.text = string.Format(msgRestrict, quest.result.restrict.text);
            }
            else
            {
                m_RestrictText.gameObject.SetActive(false);
            }

            // clear : message & required quest
            m_ClearText.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.COOP_QUEST_DETAIL_CLEAR_REQ) + quest.result.clearRequirement;

            // bp
            m_BPText.text = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.COOP_QUEST_DETAIL_BP), quest.result.teamBp);
            // Reposition runs last, so the grid lays out its children after the texts and the
            // restrict label's visibility are final.
            m_DetailGrid.Reposition();
        }

        // owner
        private void SetupOwner(RoomSlotModel slot)
        {
            // A variant without a unit icon root skips the whole owner section, including name,
            // rank and comment.
            if (m_UnitIconRoot == null)
            {
                return;
            }
            var info = slot.Client;

            //face icon
            this.SetupFaceIconList(info);

            m_UserName.text = info.userName;
            // Shows the client's level after a fixed Rank prefix.
            m_UserRank.text = "Rank " + info.level;
            m_UserComment.text = info.message;
        }

        /// <summary>
        /// Keeps at most one face icon: the old one is destroyed in both branches, and a new one is
        /// spawned only when the client has a unit.
        /// </summary>
        private void SetupFaceIconList(CoopManager.ClientInfo info)
        {
            if (info.UnitParam == null)
            {
                this.DestroyFaceIconList();
                return;
            }

            this.DestroyFaceIconList();

            var iconItem = this.GenerateIcon(info.UnitParam, m_UnitIconRoot);

            iconItem.Open(info.UnitParam, UI_UnitListItem.ParamShowType.None, false, false, false, false, false);

            m_FaceIcon = iconItem;
        }

        private void DestroyFaceIconList()
        {
            if (m_FaceIcon != null)
            {
                // DestroyImmediate removes the old icon at once, before a new one is added under
                // the same root.
                DestroyImmediate(m_FaceIcon.gameObject);
                m_FaceIcon = null;
            }
        }

        /// <summary>
        /// Instantiates the face icon prefab under parent while keeping its local values; the
        /// caller runs Open on the returned component.
        /// </summary>
        private UI_UnitListItem GenerateIcon(UnitModel.Param unit, Transform parent)
        {
            var res = Resources.Load(FaceIconPath);
            var iconObject = GameObject.Instantiate(res) as GameObject;
            iconObject.transform.SetParent(parent, false);

            var itemScript = iconObject.GetComponent<UI_UnitListItem>( );
            return itemScript;
        }

        // - util
        private void Unload()
        {
            // Texture references are cleared first. Then the stamp, render texture, location
            // prefab and face icon are destroyed. Finally ResourceManager is asked to unload what
            // was requested under this component, but only while that singleton is still valid.
            if (m_Banner != null)
            {
                m_Banner.mainTexture = null;
            }

            for (int i = 0; i < Util.Size(m_EventArts); ++i)
                m_EventArts[i].mainTexture = null;

            if (m_CampaignStamp != null)
            {
                GameObject.Destroy(m_CampaignStamp);
                m_CampaignStamp = null;
            }

            if (m_renderTexture)
            {
                Destroy(m_renderTexture);
            }

            // The location prefab lives under OutGameManager, so it would outlive the dialog
            // without this step.
            if (m_locationPrefab)
            {
                Destroy(m_locationPrefab);
            }

            this.DestroyFaceIconList();

            if (Singleton<ResourceManager>.IsValid())
            {
                Singleton<ResourceManager>.I.Unload(this);
            }
        }
        // mono
        private void OnDestroy()
        {
            // Any destruction of the dialog, including the one in OnClickClose, runs Unload.
            Unload();
        }

        // callback
        private void OnClickClose(GameObject button)
        {
            GameObject.Destroy(this.gameObject);
        }

        private void OnClickHelp(GameObject button)
        {
            if (string.IsNullOrEmpty(m_HelpURL))
            {
                return;
            }

            // The stored relative path is joined to NetworkManager.APP_HOST and passed through
            // ReplaceUrl before it is opened.
            var url = Singleton<NotificationManager>.I.ReplaceUrl(NetworkManager.APP_HOST + m_HelpURL);
            Singleton<NotificationManager>.I.Open(url, null, true);
        }

        private void OnClickMonsterInfo(GameObject button)
        {
            // The two callbacks hide this dialog while a character detail is open and show it
            // again when that detail closes.
            Singleton<OutGameManager>.I.Menu.OpenCoopMonsterInfoList(m_MonsterInfoCache, this.transform, this.OnOpenCharacterDetail, this.OnCloseCharacterDetail);
        }

        private void OnOpenCharacterDetail()
        {
            this.gameObject.SetActive(false);
        }

        private void OnCloseCharacterDetail()
        {
            this.gameObject.SetActive(true);
        }
    }
}
