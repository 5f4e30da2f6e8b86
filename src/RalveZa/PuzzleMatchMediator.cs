/*
 * Binds a puzzle mission view to services. When the view's associated mission changes, it fills in
 * map and mission visuals and, for a mission not yet done, requests the first-win reward product
 * and lists its records. The start button launches a match for that mission, dismiss closes the
 * modal, and both clear the mission.
 */
namespace RalveZa {
  using System;
  using UnityEngine;
  using UniRx;

  public class PuzzleMatchMediator : ListenerMediator {
    [Inject]
    public PuzzleMatchView view { get; set; }

    [Inject]
    public IMatchService matchService { get; set; }
    
    [Inject]
    public INavigationService navigationService { get; set; }
    
    [Inject]
    public IProductService productService { get; set; }
    
    [Inject]
    public IMapTextureLibraryService mapTextureLib { get; set; }
    
    [Inject]
    public PuzzleStartedSignal puzzleStartedSignal { get; set; }

    private int currentMissionIndex;

    protected override void RegisterListeners() {
      base.RegisterListeners();
      RegisterListener<BasicButtonView>(view.startMatchButton.onClickedSignal, OnStartPracticeMatchClicked);
      RegisterListener<InputDetectable>(view.dismissInputDetectable.inputClickSignal, OnDismiss);
    }

    protected override void OnConfigReady() {
      base.OnConfigReady();
      // The subscription lasts until the mediator is disabled, and each value is handled one frame
      // after it is set.
      view.associatedMission.TakeUntilDisable(this).DelayFrame(1).Subscribe(SetInitialMission);
    }
    
    private void SetInitialMission(MissionVO missionVO) {
      // Null is the cleared state written by start and dismiss.
      if(missionVO == null) {
        return;
      }
      MapTextureItemVO map = mapTextureLib.GetMapTextureItem(missionVO.map_id);
      MissionTextureItemVO mission = mapTextureLib.GetMissionTextureItem(map, missionVO.visual_id);
      view.SetTierMission(missionVO, map, mission);

      if(!view.isDone && missionVO.match_reward_table_first_win.Count > 0) {
        // Only the first entry of the first reward row is requested.
        string productID = missionVO.match_reward_table_first_win[0][0].reward_entry_id;
        productService.RequestProductEntry(productID, null, delegate(GetProductEntryResponseVO response, bool sucess) {
          // Skips if the view was destroyed before the response arrived, or if the request failed
          // or returned nothing.
          if(view==null || !sucess || response == null || response.items == null) {
            return;
          }
          foreach(ProductEntryVO product in response.items) {
            foreach(ProductRecordVO record in product.product_records) {
              view.rewards.AddRewardProcuct(record.id, record.quantity);
            }
          }
        });
      }
    }
    

    private void OnStartPracticeMatchClicked(BasicButtonView button) {
      // Read here, before it is cleared at the end of this method.
      MissionVO mission = view.associatedMission.Value;
      puzzleStartedSignal.Dispatch();
      navigationService.PopToMain(true);
      matchService.CreateMissionMatch(mission.id, false);
      view.associatedMission.Value = null;
    }

    private void OnDismiss(InputDetectable input) {
      view.associatedMission.Value = null;
      navigationService.PopModalView();
    }
  }
}
