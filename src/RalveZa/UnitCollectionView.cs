/*
 * Fills NGUI grids with unit card buttons from a data provider component and keeps them current.
 * The first UpdateUnits call clears and rebuilds every card, registers selection cards with the
 * radio-button provider and container, and sizes the background. Later calls reuse the built cards
 * and only push fresh data into them, matched by index, optionally with a staggered card flip. The
 * buttons list and the initialDataProviderSet flag carry state from the build to the later
 * refreshes.
 */
namespace RalveZa
{
	using System.Collections;
	using System.Linq;
	using System;
	using System.Collections.Generic;

	using UnityEngine;
	using strange.extensions.mediation.impl;

	[RequireComponent( typeof(UIWidget) )]
	public class UnitCollectionView : View
	{
		[Header( "Collection Visuals" )]
		public GameObject collectionButtonPrefab;
		public UIScrollView collectionScrollView;
		public SpringPanel resetSpringPanel;
		public Vector3 resetPosition;
		public UIGrid leaderGrid;
		public UIGrid collectionGrid;
		public UIWidget scrollViewBgColliderWidget;
		public UIWidget bgWidget;

		[Header( "Collection Delegate Components" )]
		public UnitCollectionDataProviderAbstact dataProviderComponent;

		[Header( "Optional Components" )]
		public RadioButtonContainerView collectionContainer;
		public UnitCollectionRadioButtonProviderComponent buttonProviderComponent;
		public bool disableButtonInteraction = false;

		public float nudgeAbsoluteHeight = -0.4f;
		public float bgWidgetPadding = 500;
		public float cardFlipDuration = 0.3f;
		public float cardFlipStaggerTime = 0.1f;

		/// <summary>
		/// Set at the end of the build and decides whether UpdateUnits rebuilds or refreshes. Being
		/// non-serialized, it starts false on each load, so the first call always rebuilds.
		/// </summary>
		[NonSerialized]
		public bool initialDataProviderSet = false;
		
		/// <summary>
		/// Cards in creation order, with the leader first. Refreshes address cards by the same
		/// index as the provider's data.
		/// </summary>
		public List<UnitCollectionButtonView> buttons;

		public IUnitSelectionDelegate unitSelectionDelegate;

		private UIWidget _widget;
		public UIWidget widget
		{
			get
			{
				if( _widget == null )
				{
					_widget = GetComponent<UIWidget>();
				}
				return _widget;
			}
		}

		private BasePresentableView _presentable;
		public BasePresentableView presentable
		{
			get
			{
				if( _presentable == null )
				{
					_presentable = GetComponent<BasePresentableView>();
				}

				return _presentable;
			}
		}

		/// <summary>
		/// The build coroutine has no yield until its last line, so it runs through and sets
		/// initialDataProviderSet before StartCoroutine returns. A second call made right after
		/// already takes the refresh path.
		/// </summary>
		public void UpdateUnits( bool animatedSwitch = false )
		{
			if( initialDataProviderSet == false )
			{
				StartCoroutine( UpdateUnitsCoroutine( dataProviderComponent.ProviderCollectionData() ) );
			}
			else
			{
				RefreshUnitData( animatedSwitch );
			}
		}

		public void RefreshUnitData( bool animatedSwitch = false )
		{
			StartCoroutine( RefreshUnitsCoroutine( animatedSwitch ) );
		}

		/// <summary>
		/// Pairs provider entry i with card i and stops at the shorter of the two, so entries
		/// beyond the built cards are not shown. Each card runs its own coroutine, so with
		/// animatedSwitch the flips overlap: with a 0.1 s stagger and 0.3 s flips, card 2 starts at
		/// 0.2 s while card 0 is still turning. The grid reposition is requested once the last card
		/// has started, not when it finishes.
		/// </summary>
		private IEnumerator RefreshUnitsCoroutine( bool animatedSwitch = false )
		{
			var upgrades = dataProviderComponent.ProviderCollectionData();
			for( int i = 0; i < upgrades.Length; i++ )
			{
				if( buttons.Count <= i )
				{
					break;
				}

				StartCoroutine( UpdateCard( upgrades, i, animatedSwitch, cardFlipDuration ) );

				if( animatedSwitch )
				{
					yield return new WaitForSeconds( cardFlipStaggerTime );
				}
			}

			collectionGrid.repositionNow = true;
		}

		/// <summary>
		/// The card's data is swapped between two rotations that each take half of flipDuration.
		/// With 0.3 s, the card rotates for 0.15 s, is updated, then rotates back for 0.15 s.
		/// </summary>
		private IEnumerator UpdateCard( EntityUpgrade[] upgrades, int i, bool animatedSwitch = false, float flipDuration = 0.2f )
		{
			if( animatedSwitch )
			{
				yield return buttons[ i ].SetRotate90Degrees( true, flipDuration / 2 );
			}

			var data = dataProviderComponent.GetButtonData( upgrades[ i ].classId );
			buttons[ i ].UpdateValues( data );
			buttons[ i ].baseButton.SetButtonBlurred( false );

			// disable this its already used
			if( dataProviderComponent.GetCollectionType() == UnitCollectionType.Selection )
			{
				buttons[ i ].gameObject.SetActive( !data.alreadyInUse );
			}

			// In collections that are not Selection, cards already in use stay visible but are not
			// presented.
			if( !data.alreadyInUse )
			{
				buttons[ i ].presentable.PresentView();
			}

			if( animatedSwitch )
			{
				yield return buttons[ i ].SetRotate90Degrees( false, flipDuration / 2 );
			}
		}

		public void HideCollectionView()
		{
			if( presentable != null )
			{
				presentable.HideView();
			}
			else
			{
				gameObject.SetActive( false );
			}
		}

		private IEnumerator UpdateUnitsCoroutine( EntityUpgrade[] upgrades )
		{
			ClearCurrentButtons();

			buttons = new List<UnitCollectionButtonView>();

			UnitCollectionType collectionType = this.dataProviderComponent.GetCollectionType();

			// When leaderGrid is assigned, only the first card goes there. The rest go to
			// collectionGrid, as does every card when leaderGrid is absent.
			bool leaderPlaced = false;
			foreach ( var u in this.dataProviderComponent.ProviderCollectionData() )
			{
				var data = this.dataProviderComponent.GetButtonData( u.classId );

				GameObject buttonGo;

				if( leaderGrid != null && !leaderPlaced )
				{
					buttonGo = NGUITools.AddChild( leaderGrid.gameObject, collectionButtonPrefab.gameObject );
					buttonGo.transform.localPosition = Vector3.zero;

					leaderPlaced = true;
					leaderGrid.repositionNow = true;
				}
				else
				{
					buttonGo = NGUITools.AddChild( collectionGrid.gameObject, collectionButtonPrefab.gameObject );
				}

				UnitCollectionButtonSelectionView selectionButtonView = buttonGo.GetComponent<UnitCollectionButtonSelectionView>();
				UnitCollectionButtonLoadoutView loadoutView = buttonGo.GetComponent<UnitCollectionButtonLoadoutView>();
				// The card component is looked up first through a selection wrapper, then through
				// a loadout wrapper, then directly on the prefab root.
				UnitCollectionButtonView buttonView =
					selectionButtonView != null ? selectionButtonView.collectionButton :
					loadoutView != null ? loadoutView.collectionButton : buttonGo.GetComponent<UnitCollectionButtonView>();				

				NGUITools.AddMissingComponent<BaseRadioButtonView>( buttonGo );

				// Radio registration covers only cards with a selection wrapper, so only those can
				// later be found through GetCurrentButtonData.
				if( selectionButtonView != null )
				{
					// Add radio buttons
					if( this.buttonProviderComponent != null && buttonView.radioButton != null )
					{
						this.buttonProviderComponent.buttonDictionary.Add( buttonView.radioButton, buttonView );
						this.buttonProviderComponent.radioButtonList.Add( buttonView.radioButton );
					}
				}
				
				if( this.disableButtonInteraction )
				{
					var basicButtons = buttonGo.GetComponentsInChildren<BasicButtonView>();
					foreach ( var bb in basicButtons )
					{
						bb.SetButtonEnabled( false );
					}
				}

				this.buttons.Add (buttonView);

				if( collectionScrollView != null )
				{
					UIDragScrollView scrollView = buttonGo.AddComponent<UIDragScrollView>();
					scrollView.scrollView = collectionScrollView;
				}

				// The collection type is stamped onto the button data before UpdateValues reads
				// it.
				data.collectionType = dataProviderComponent.GetCollectionType();
				buttonView.UpdateValues( data );
				buttonView.baseButton.SetButtonBlurred( false );

				// disable this its already used
				if( this.dataProviderComponent.GetCollectionType() == UnitCollectionType.Selection )
				{
					buttonView.gameObject.SetActive( !data.alreadyInUse );
				}

				if( data.alreadyInUse == false )
				{
					buttonView.presentable.PresentView();
				}

				this.collectionGrid.repositionNow = true;
			}

			// collectionContainer is used here without a null check, so a setup that has a button
			// provider also needs the container assigned.
			if( this.buttonProviderComponent != null && this.buttons.Count > 0 )
			{
				this.collectionContainer.SetButtons (this.buttonProviderComponent.radioButtonList);

				if( this.collectionContainer.autoSelectRule == RadioButtonContainerView.FirstElementSelectRule.OnAwake )
				{
					UnitCollectionButtonSelectionView firstSelect = this.buttons.First().GetComponent<UnitCollectionButtonSelectionView>();
					if( firstSelect )
					{
					}
				}
			}

			this.collectionGrid.repositionNow = true;

			if( this.collectionScrollView != null && this.scrollViewBgColliderWidget != null )
			{
				int minDepth = this.buttons.Select( b => b.baseButton.widget.depth ).Min();
			}

			if( this.bgWidget != null )
			{
				// calculate the height based on the grid and how many enabled buttons there are
				int numButtons = 0;
				// Only active children of collectionGrid are counted. Cards hidden as already in
				// use in Selection mode, and the leader in leaderGrid, add no height. Rows are a
				// ceiling division: 7 active cards with maxPerLine 3 make 2 full rows plus 1
				// partial row, so 3 rows, and the height becomes 3 × cellHeight + bgWidgetPadding.
				foreach( var child in collectionGrid.transform.GetChildren() )
				{
					if( child.gameObject.activeInHierarchy )
					{
						numButtons++;
					}
				}

				int numAdditionalRows = numButtons / collectionGrid.maxPerLine;
				if( numButtons % collectionGrid.maxPerLine > 0)
				{
					++numAdditionalRows;
				}

				this.bgWidget.height = ( numAdditionalRows* (int)this.collectionGrid.cellHeight ) + (int)bgWidgetPadding;
			}

			initialDataProviderSet = true;
			yield return null;
		}

		/// <summary>
		/// Empties the radio provider and the container as well as both grids, so no registration
		/// outlives the cards being destroyed.
		/// </summary>
		private void ClearCurrentButtons()
		{
			if( this.buttonProviderComponent != null )
			{
				this.buttonProviderComponent.Clear();
			}

			if( leaderGrid != null )
			{
				GameObjectUtil.DestroyAllChildren( leaderGrid.gameObject );
			}
			
			GameObjectUtil.DestroyAllChildren( collectionGrid.gameObject );

			if( this.collectionContainer != null )
			{
				this.collectionContainer.ClearButtons();
			}
		}

		public UnitCollectionButtonData GetCurrentButtonData()
		{
			// Requires buttonProviderComponent, collectionContainer, and an active button that was
			// registered during the build, otherwise the dictionary lookup fails.
			return this.buttonProviderComponent.buttonDictionary[ this.collectionContainer.currentActiveButton ].buttonData;
		}
	}
}
