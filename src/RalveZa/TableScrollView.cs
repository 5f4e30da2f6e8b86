/*
 * Extends an NGUI scroll view for a vertical table. On enable it locates the table container and
 * pull-to-refresh component, adds an idle SpringPanel if none is assigned, forces vertical
 * momentum-and-spring dragging and forwards drag ends to the table. ScrollToSection measures, in
 * panel-local space, how far a section's widget sits from the panel's top, middle or bottom point,
 * adds a half-size alignment and springs the panel by that vertical distance. Each scroll request
 * also pauses pull-to-refresh for its cooldown, and dragging can be switched off or damped.
 */
using UnityEngine;

namespace RalveZa
{
	public class TableScrollView : UIScrollView
	{
		public TableContainerView tableView;
		public System.Action<TableSectionView> onSectionScrollingFinished;
        public UIScrollViewPullToRefresh pullToRefresh;
		public bool disableScrolling;
        public SpringPanel spring;

        /// <summary>
        /// Strength handed to SpringPanel.Begin when scrolling to a section.
        /// </summary>
        public float springStrength = 40;

        public bool contentSizeLessThanClippingSize
        {
            get { return false; }
        }

        public Vector3 panelCenter
        {
            get
            {
                Vector3[] corners = this.panel.worldCorners;
                // NGUI world corners run bottom-left, top-left, top-right, bottom-right, so
                // averaging 0 and 2 gives the centre, while panelTop and panelBottom use the
                // left-hand corners 1 and 0.
                return (corners[2] + corners[0]) * 0.5f;
            }
        }

        public Vector3 panelTop
        {
            get
            {
                Vector3[] corners = this.panel.worldCorners;
                return corners[1];
            }
        }

        public Vector3 panelBottom
        {
            get
            {
                Vector3[] corners = this.panel.worldCorners;
                return corners[0];
            }
        }

        protected virtual void OnEnable()
		{
			if (tableView == null) {
				tableView = GetComponentInChildren<TableContainerView>();
			}
            if (pullToRefresh == null)
            {
                pullToRefresh = NGUITools.FindInParents<UIScrollViewPullToRefresh>(transform);
            }
            if (spring == null)
            {
                // Added disabled so it does not move the panel on its own.
                spring = gameObject.AddComponent<SpringPanel>();
                spring.enabled = false;
            } 
			// Assigning replaces any drag-finished handler set earlier.
			onDragFinished = tableView.OnDragFinished;
			iOSDragEmulation = false;
			movement = Movement.Vertical;
			dragEffect = DragEffect.MomentumAndSpring;
		}

		public void ScrollToCell(int section, int row, TableViewScrollPosition position, bool animated)
        {
		}

        public void ScrollToSection(TableSectionView sectionView, TableViewScrollPosition scrollPosition, bool animated, bool selectAfterScroll = false)
        {
            // Pull-to-refresh is paused on every call, even when the early return below skips the
            // scroll.
            StartCoroutine(TogglePullToRefresh());
            if (!canMoveVertically || sectionView == null)
            {
                return;
            }
            // Both points are converted into panel-local space. The offset is how far the section
            // widget sits from the target point, plus the alignment; x and z are zeroed so only
            // vertical scrolling happens.
            Vector3 srcPos = panel.cachedTransform.InverseTransformPoint(sectionView.sectionWidget.cachedTransform.position);
            Vector3 dstPos = panel.cachedTransform.InverseTransformPoint(WorldScrollPosition(scrollPosition));
            Vector3 offset = srcPos - dstPos;
            offset += SectionViewAlignmentOffset(sectionView.sectionWidget, scrollPosition);
            offset.x = 0;
            offset.z = 0;
            bool strong = false;
            // Example for Top: widget at local y -500, target at y 0, widget height 100 gives
            // offset.y = -500 + 50 = -450, so the panel springs 450 units up from its current
            // position.
            SpringPanel.Begin(panel.cachedGameObject,
                panel.cachedTransform.localPosition - offset, springStrength, strong).onFinished = null;
        }

        public void ScrollToSection(int section, TableViewScrollPosition scrollPosition, bool animated, bool selectAfterScroll = false)
        {
            ScrollToSection(tableView.SectionByIndex(section), scrollPosition, animated, selectAfterScroll);
        }

        public Vector3 WorldScrollPosition(TableViewScrollPosition scrollPosition)
        {
            if(scrollPosition == TableViewScrollPosition.TableViewScrollPositionMiddle)
            {
                return panelCenter;
            }
            if (scrollPosition == TableViewScrollPosition.TableViewScrollPositionBottom)
            {
                return panelBottom;
            }
            if (scrollPosition == TableViewScrollPosition.TableViewScrollPositionTop)
            {
                return panelTop;
            }
            // Any other position value falls back to the world origin.
            return Vector3.zero;
        }

        public Vector3 SectionViewAlignmentOffset(UIWidget sectionWidget, TableViewScrollPosition scrollPosition)
        {
            if (sectionWidget == null || scrollPosition == TableViewScrollPosition.TableViewScrollPositionMiddle)
            {
                return Vector3.zero;
            }
            // Middle or a null widget gives no shift, Bottom subtracts half the widget size, and
            // every other position adds it.
            if (scrollPosition == TableViewScrollPosition.TableViewScrollPositionBottom)
            {
                return new Vector3(-sectionWidget.width / 2f, -sectionWidget.height / 2f);
            }
            return new Vector3(sectionWidget.width / 2f, sectionWidget.height / 2f);
        }

        protected override bool shouldMove
        {
            get { return disableScrolling ? false : base.shouldMove; }
        }
        public override void MoveRelative(Vector3 relative)
        {
            // Drag deltas are scaled to 15% while the panel's clip offset y is positive or the
            // content-size flag is set, so the pull resists.
            if(contentSizeLessThanClippingSize || panel.clipOffset.y > 0)
            {
                relative *= 0.15f;
            }
            base.MoveRelative(relative);
        }
        public System.Collections.IEnumerator TogglePullToRefresh()
        {
            // Without a pull-to-refresh component the coroutine only waits one frame.
            if (pullToRefresh != null)
            {
                pullToRefresh.enabled = false;
                yield return new WaitForSeconds(pullToRefresh.cooldownPeriod);
                pullToRefresh.enabled = true;
            }
            yield return null;
        }
    }
}
