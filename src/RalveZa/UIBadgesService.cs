/*
 * Keeps the small number badges on UI elements up to date. AddBadgeToContainer creates a badge
 * view under a parent and registers it by name. UpdateKnownBadges then recomputes a count for each
 * registered name from the game's services and pushes it through UpdateBadge. The refresh signal
 * triggers that recompute. The suspend signal zeroes every badge and blocks updates until a
 * resume, which turns updates back on and recomputes. Badges registered under names that
 * UpdateKnownBadges does not handle keep whatever count outside callers set with UpdateBadge.
 */
using System;
using System.Collections.Generic;
using Helpshift;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
  public class UIBadgesService : View, IBadgesService
  {
    /// <summary>
    /// Set once both listeners are attached, so a second PostConstruct call does not subscribe each
    /// handler twice.
    /// </summary>
    private bool listenersReady;
    /// <summary>
    /// Badge views keyed by badge name. It stays null until the first AddBadgeToContainer call, so
    /// every reader checks for null first.
    /// </summary>
    private Dictionary<string, UIBadgeView> knownBadges;
    /// <summary>
    /// Cleared by a suspend request and set again on resume. While it is false, UpdateBadge and
    /// UpdateKnownBadges return without touching any view.
    /// </summary>
    private bool badgesEnabled = true;

    [Inject ]
    public IMatchService matchService { get; set; }

    [Inject ]
    public IRewardsService rewardsService { get; set; }

    [Inject ]
    public ICampaignService campaignService { get; set; }

    [Inject ]
    public IEntityUpgradeService entityUpgradeService { get; set; }

    [Inject ]
    public RefreshBadgesSignal refreshBadgesSignal { get; set; }

    [Inject ]
    public SuspendBadgesSignal suspendBadgesSignal { get; set; }

    [Inject ]
    public IQuestService questService { get; set; }

    [Inject ]
    public IMessagePortalService messagePortalService { get; set; }

    [Inject ]
    public ILeaderboardService leaderboardService { get; set; }

    [Inject ]
    public ILoginCalendarService loginCalendarService { get; set; }
    
    [Inject ]
    public IUserModel userModel { get; set; }

    [Inject ]
    public ICredDataProvider credData { get; set; }
    

    [Inject ]
    public IMissionDataProvider missionData { get; set; }

    [Inject ]
    public IPuzzleService puzzleService { get; set; }

    [Inject ]
    public IFeatureLockingService featureLockingService { get; set; }    


    [PostConstruct ]
    public void PostConstruct()
    {
      RegisterListeners();
    }

    private void RegisterListeners()
    {
      if (listenersReady)
      {
        return ;
      }
      refreshBadgesSignal.AddListener(OnRefreshRequested);
      suspendBadgesSignal.AddListener(OnSuspendBadges);
      listenersReady = true;
    }

    /// <summary>
    /// Registering an existing name does nothing, so the first view created for a name stays in
    /// use. A config view, passed in or found on the parent, can choose the prefab and the
    /// transform the badge attaches to.
    /// </summary>
    public void AddBadgeToContainer(string name, Transform parent, UIBadgeConfigView configView = null)
    {
      if (knownBadges == null)
      {
        knownBadges = new Dictionary<string, UIBadgeView>();
      }
      if (knownBadges.ContainsKey(name))
      {
        return ;
      }
      // An explicit configView takes priority over a UIBadgeConfigView component on the parent
      // itself.
      UIBadgeConfigView badgeConfigView = configView == null ? parent.GetComponent<UIBadgeConfigView>() : configView;
      // With a badgePosition set, the badge is parented and anchored to that object instead of the
      // container.
      parent = badgeConfigView && badgeConfigView.badgePosition != null ? badgeConfigView.badgePosition.transform : parent;

      // Falls back to the default badge prefab when there is no config or its prefab path is null
      // or empty.
      String prefabPath = badgeConfigView && !String.IsNullOrEmpty(badgeConfigView.prefab) ? badgeConfigView.prefab : "Prefabs/UI/Badges/Badge";
      GameObject newGameObject = SetupBadgePrefab(prefabPath, parent);
      UIBadgeView badgeView = newGameObject.GetComponent<UIBadgeView>();
      // The view is stored before the first SetNumber, so a later UpdateBadge for this name finds
      // it. The count starts at 0.
      knownBadges[name] = badgeView;
      badgeView.SetNumber(0);

      UIWidget widget = newGameObject.GetComponent<UIWidget>();
      widget.SetAnchor(parent.gameObject);
      // Without an explicit position, the left and bottom anchors are set to relative 1 of the
      // parent, which puts the badge at the parent's upper-right corner.
      if (!badgeConfigView || badgeConfigView.badgePosition == null)
      {
        widget.leftAnchor.relative = 1f;
        widget.bottomAnchor.relative = 1f;
      }
      widget.UpdateAnchors();
    }

    /// <summary>
    /// Loads the prefab from Resources by path and instantiates it under the parent. Local position
    /// is reset to zero and scale to one, so the badge sits at the parent's origin whatever the
    /// prefab stored.
    /// </summary>
    private GameObject SetupBadgePrefab(String prefab, Transform parent)
    {
      GameObject prefabObject = Resources.Load(prefab) as GameObject;
      GameObject newBadge = (GameObject)GameObject.Instantiate(prefabObject);
      newBadge.transform.parent = parent;
      newBadge.transform.localPosition = Vector3.zero;
      newBadge.transform.localScale = Vector3.one;
      return newBadge;
    }

    /// <summary>
    /// Unknown names are logged and ignored rather than created, because only AddBadgeToContainer
    /// creates badges.
    /// </summary>
    public void UpdateBadge(string name, int number)
    {
      // Counts sent during a suspension are dropped, not queued. Resuming recomputes only the
      // names that UpdateKnownBadges handles.
      if (knownBadges == null || (!badgesEnabled))
      {
        return ;
      }
      if (!knownBadges.ContainsKey(name))
      {
        Logger.Log("Badge Service: Attempt to update non-existent badge " + name, GameLoggerLevel.UI);
        return ;
      }
      UIBadgeView badgeView = knownBadges[name];
      badgeView.SetNumber(number);
    }

    /// <summary>
    /// Only names that are already registered are computed, so screens without a given badge cost
    /// no service calls for it.
    /// </summary>
    public void UpdateKnownBadges()
    {
      if (knownBadges == null || (!badgesEnabled))
      {
        return ;
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_BATTLES))
      {
        // Counts PvP matches waiting on the player's turn. For example, with 0 such matches and
        // the random PvP feature ReadyToUnlock, the badge shows 1 to point at the unlock.
        int pvpMatches = matchService.GetPvpMatchesWithYourTurn().Count;
        if (pvpMatches == 0)
        {
          FeatureLockState matchBattleLockState = featureLockingService.FeatureLockStateForId(FeatureLockConstants.FEATURE_PVP_RANDOM);
          if (matchBattleLockState == FeatureLockState.ReadyToUnlock)
          {
            pvpMatches = 1;
          }
        }
        UpdateBadge(BadgeConstants.BADGE_BATTLES, pvpMatches);
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_COMPLETED_BATTLES))
      {
        UpdateBadge(BadgeConstants.BADGE_COMPLETED_BATTLES, matchService.GetCompletedMatchesCount());
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_ACHIEVEMENTS))
      {
        // Only starts an achievement retrieval. No count is set for this badge here.
        rewardsService.RetrieveAchievements();
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_CAMPAIGN))
      {
        UpdateBadge(BadgeConstants.BADGE_CAMPAIGN, campaignService.numberOfDisengagedMissions);
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_CORE_PRIMARY))
      {
        // Sum of two counts. For example, 2 gachas ready to open plus 1 supply drop ready gives 3.
        UpdateBadge(BadgeConstants.BADGE_CORE_PRIMARY, questService.NumGachasReadyToOpen() + questService.NumSupplyDropsReady());
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_QUESTS_READY))
      {
        // When a checklist quest exists, the badge is a 0/1 flag for that quest. Otherwise it is
        // ready daily quests plus new incomplete ones.
        if (questService.GetChecklistQuest() != null)
        {
          UpdateBadge(BadgeConstants.BADGE_QUESTS_READY, questService.IsChecklistQuestReady() ? 1 : 0);
        }
        else
        {
          UpdateBadge(BadgeConstants.BADGE_QUESTS_READY, questService.NumDailyQuestsReady() + questService.NumDailyQuestsIncompleteNew());
        }
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_DECK_PRIMARY))
      {
        UpdateBadge(BadgeConstants.BADGE_DECK_PRIMARY, entityUpgradeService.NumNewDeckCards());
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_DECK_SECONDARY))
      {
        UpdateBadge(BadgeConstants.BADGE_DECK_SECONDARY, entityUpgradeService.NumUpgradableDeckCards());
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_LEADERBOARD))
      {
        // The leaderboard badge is driven by the login calendar reward, shown as 1 when ready and
        // 0 otherwise.
        bool isLeaderboardRewardReady = loginCalendarService.IsLoginCalendarRewardReady();
        UpdateBadge(BadgeConstants.BADGE_LEADERBOARD, isLeaderboardRewardReady ? 1 : 0);
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_PROGRESSION_PRIMARY))
      {
        // For example, 3 completed unit achievements plus a tier change since the last view gives
        // 4. With no tier change it gives 3.
        int numCompletedUnitAchievements = rewardsService.GetTotalUnitCompletedAchievementCount();
        int tierIsChanged = rewardsService.HasTierChangedSinceLastView() ? 1 : 0;
        UpdateBadge(BadgeConstants.BADGE_PROGRESSION_PRIMARY, numCompletedUnitAchievements + tierIsChanged);
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_NEWS))
      {
        UpdateBadge(BadgeConstants.BADGE_NEWS, messagePortalService.GetNumUnviewedNewsItems());
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_NEWS_PORTAL))
      {
        UpdateBadge(BadgeConstants.BADGE_NEWS_PORTAL, messagePortalService.GetNumUnviewedNewsItems());
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_INBOX))
      {
        UpdateBadge(BadgeConstants.BADGE_INBOX, messagePortalService.GetNumUnviewedInboxItems());
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_INBOX_PORTAL))
      {
        UpdateBadge(BadgeConstants.BADGE_INBOX_PORTAL, messagePortalService.GetNumUnviewedInboxItems());
      }
      // One count request serves both Helpshift badge names. No UpdateBadge call for them happens
      // in this method.
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_HELPSHIFT) || knownBadges.ContainsKey(BadgeConstants.BADGE_HELPSHIFT_SETTINGS))
      {
        HelpshiftSdk instance = HelpshiftSdk.getInstance();
        instance.requestUnreadMessagesCount(true);
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_INCOMPLETE_CHALLENGES))
      {
        UpdateBadge(BadgeConstants.BADGE_INCOMPLETE_CHALLENGES, puzzleService.GetNumIncompleteChallenges());
      }
      if (knownBadges.ContainsKey(BadgeConstants.BADGE_NEW_CHALLENGES))
      {
        UpdateBadge(BadgeConstants.BADGE_NEW_CHALLENGES, puzzleService.GetNumNewChallenges());
      }
    }

    private void OnRefreshRequested()
    {
      UpdateKnownBadges();
    }

    /// <summary>
    /// On suspend, every registered view is set to 0 before updates are disabled. On resume,
    /// updates are enabled first so that UpdateKnownBadges is not blocked by the flag.
    /// </summary>
    private void OnSuspendBadges(bool suspend)
    {
      if (suspend)
      {
        if (knownBadges != null)
        {
          foreach (var known in knownBadges)
          {
            // Calls the view directly rather than UpdateBadge, so badges with names
            // UpdateKnownBadges does not handle are cleared too.
            known.Value.SetNumber(0);
          }
        }

        badgesEnabled = false;
      }
      else
      {
        badgesEnabled = true;
        UpdateKnownBadges();
      }
    }
  }
}
