/*
 * Draws the overlays on a match grid: the outline around the map, path arrows and coloured tile
 * highlights, each under its own child container created in Awake. MakeGrid records the grid size,
 * and that size sets the sorting orders that stack the outline, highlights and arrows. DrawArrow
 * places one quad per path tile and grows each quad in with a staggered GrowTile coroutine;
 * KillArrow destroys the quads. The highlight methods cover a tile's base with a coloured plane,
 * hide the base, and track each plane in a list. ClearHighlights and the reset methods remove
 * those planes and restore the tile's default materials. Every tile lookup indexes gridBoards by
 * uid, so that list must already hold the tile objects.
 */
using UnityEngine;
using System.Collections.Generic;
using RalveZa;
using System.Collections;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class GridView : View
	{

		/// <summary>
		/// Assigned in Awake, so it holds the last GridView to wake.
		/// </summary>
		public static GridView Instance;

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public IMatchGridService gridService { get; set; }

		/// <summary>
		/// Tile objects indexed by tile uid. The reset and highlight code expects each one to have
		/// children named base, edge, tl, tr, bl and br.
		/// </summary>
		public List<GameObject> gridBoards;
		/// <summary>
		/// Created by the first highlight call, so the clear and reset methods treat null as having
		/// nothing to remove.
		/// </summary>
		List<Highlight> highlights;

		private float tickCornerSize = 0.1f;
		public GameObject allBoards;
		public int gridw;
		public int gridh;
		public Material defaultTickCorner;
		public Material defaultTickEdge;
		public Material defaultBase;
		private Dictionary<Themes, Dictionary<string, Material>> namedThemes;
		/// <summary>
		/// Keyed by the theme's name string, not the enum, so DrawArrow must look it up with
		/// theme.ToString().
		/// </summary>
		private Dictionary<string, Dictionary<string, Material>> namedArrows;
		private GameObject arrowSurface;
		/// <summary>
		/// Quads drawn by DrawArrow since the last KillArrow.
		/// </summary>
		private List<GameObject> activeArrow;
		public GameObject outlineSurface;

		public enum Themes { Highlight, Plain }
		/// <summary>
		/// One highlight plane and the tile uid it covers. When script is true, only a script-mode
		/// clear removes the plane.
		/// </summary>
		public class Highlight { 
			public GameObject highlight;
			public int highlightUid;
			public Themes theme;
			public bool script;
		}

		private enum RenderLayer {Overlay, Outline, Arrow}

	    protected override void Awake() {
	        base.Awake();
	        Instance = this;

			allBoards=new GameObject();
			allBoards.name="grid.boards";
			allBoards.transform.position=new Vector3(0,0.019f,-0.019f);
			allBoards.transform.parent=transform;

			namedThemes=new Dictionary<Themes, Dictionary<string,Material>>();
			namedArrows=new Dictionary<string, Dictionary<string,Material>>();
			// The themes the grid draws with (highlighted tiles, the plain path arrow) start with its
			// own materials.
			CreateNamedTheme(Themes.Highlight, defaultBase, defaultTickCorner, defaultTickEdge);
			// Only Plain gets arrow materials, so DrawArrow with any other theme fails its
			// dictionary lookup unless CreateNamedArrow registers that theme first.
			CreateNamedArrow(Themes.Plain, defaultBase, defaultBase, defaultTickCorner, defaultBase);

			activeArrow=new List<GameObject>();
			arrowSurface=new GameObject();
			arrowSurface.name="grid.arrow";
			arrowSurface.transform.parent=transform;

			outlineSurface=new GameObject();
			outlineSurface.name="grid.outlines";
			outlineSurface.transform.parent=transform;
		}

		/// <summary>
		/// Stores the size that later sorting orders use, and resets gridBoards to an empty list
		/// with room for every tile. The tileEdgeWidth parameter scales the outline mesh.
		/// </summary>
		public void MakeGrid(int gridWidth, int gridHeight, float tileEdgeWidth){

			Material base_mat=defaultTickCorner;
			Material baseMat_2=defaultBase;
			Material plainMaterial=defaultTickEdge;

			Mesh edge_mesh=MeshTools.makeEdge(1, 1, tileEdgeWidth);

			gridw=gridWidth;
			gridh=gridHeight;

			gridBoards=new List<GameObject>(gridWidth * gridHeight);

			var scale=0.01f;

			var mapSurf=new GameObject("Map Outline");
			var mapSurfR=mapSurf.AddComponent<MeshRenderer>();
			var mapSurfF=mapSurf.AddComponent<MeshFilter>();
			// The outline is 12 edge widths larger than the grid and 6 edge widths thick. For
			// example, a 10 by 8 grid with tileEdgeWidth 0.05 gives a 10.6 by 8.6 edge that is 0.3
			// thick.
			mapSurfF.mesh = MeshTools.makeEdge(gridWidth+(12f*tileEdgeWidth), gridHeight+(12f*tileEdgeWidth), 6f*tileEdgeWidth);
			mapSurf.layer = LayerMask.NameToLayer("game.grid");
			mapSurf.GetComponent<Renderer>().sharedMaterial = plainMaterial;
			// Uses width times height as its sorting order, the same value highlights use. Arrows
			// use that value plus 2.
			mapSurf.GetComponent<Renderer>().sortingOrder = gridWidth*gridHeight;
			mapSurf.transform.position=new Vector3(0.5f*gridWidth, 0.02f, -0.5f*gridHeight);
			mapSurf.transform.Rotate(0, 0, 0);
			mapSurf.transform.parent = allBoards.transform;

		}

		public GameObject GetTileByUid(int arrayPos) {
			return gridBoards[arrayPos];
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, and Awake already registers Highlight, so
		/// registering Highlight again throws.
		/// </summary>
		public void CreateNamedTheme(Themes theme, Material gridbase, Material gridcorner, Material gridedge){
			namedThemes.Add(theme, new Dictionary<string, Material>{{"gridbase", gridbase}, {"gridcorner", gridcorner}, {"gridedge", gridedge}});
		}

		public void CreateNamedArrow(Themes theme, Material start, Material straight, Material corner, Material end){
			namedArrows.Add(theme.ToString(), new Dictionary<string, Material>{{"start", start}, {"straight", straight}, {"corner", corner}, {"end", end}});
		}

		/// <summary>
		/// Picks the material and rotation for each tile from its neighbours in path order: the
		/// first tile faces the next one, the last faces away from the previous one, and middle
		/// tiles are straight or bent.
		/// </summary>
		public void DrawArrow(TileModelCollection tiles, Themes theme){

			// A lone tile gets no arrow, and an empty collection skips the loop and draws nothing.
			if (tiles.Count == 1) {
				return;
			}
			var themeName=theme.ToString();

			for (var i = 0; i < tiles.Count; i++) {
				var t=tiles[i];

				TileModel prev=null;
				TileModel next=null;
				if (i>0) {
					prev=tiles[i-1];
				}
				if (i<tiles.Count-1) {
					next=tiles[i+1];
				}
				
				GameObject story=MeshTools.makeZPlane(1.0f, 1.0f, 1, 1);
				story.layer = LayerMask.NameToLayer("game.grid");
				story.transform.parent=arrowSurface.transform;
				story.transform.position=gridService.TileToWorld(t.position, MatchGridLayer.Path);

				// For the start piece, a next tile at larger x needs no rotation. Smaller x turns
				// the quad 180 degrees, smaller y turns it 270, and larger y turns it 90.
				if (prev==null && next!=null) {

					if (t.position.x<next.position.x) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["start"];
					}else if (t.position.x>next.position.x) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["start"];
						story.transform.Rotate(new Vector3(0,180,0));
					}else if (t.position.y>next.position.y) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["start"];
						story.transform.Rotate(new Vector3(0,270,0));
					}else if (t.position.y<next.position.y) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["start"];
						story.transform.Rotate(new Vector3(0,90,0));
					}

				}else if (prev!=null && next!=null) {

					// A straight piece here excludes every bend check below, because each bend
					// needs prev to differ from t on one axis and next to differ on the other.
					if ((prev.position.x==t.position.x && next.position.x==t.position.x)) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["straight"];
						story.transform.Rotate(new Vector3(0,90,0));

					}else if (prev.position.y==t.position.y && next.position.y==t.position.y) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["straight"];

					}


					//bend
					if (prev.position.x<t.position.x &&  next.position.y>t.position.y) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["corner"];
						story.transform.Rotate(new Vector3(0,0,0));
					}else if (prev.position.x<t.position.x &&  next.position.y<t.position.y) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["corner"];
						story.transform.Rotate(new Vector3(0,90,0));
					}else if (prev.position.x>t.position.x &&  next.position.y>t.position.y) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["corner"];
						story.transform.Rotate(new Vector3(0,270,0));
					}else if (prev.position.x>t.position.x &&  next.position.y<t.position.y) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["corner"];
						story.transform.Rotate(new Vector3(0,180,0));
					}else if (prev.position.y<t.position.y &&  next.position.x>t.position.x) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["corner"];
						story.transform.Rotate(new Vector3(0,180,0));
					}else if (prev.position.y<t.position.y &&  next.position.x<t.position.x) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["corner"];
						story.transform.Rotate(new Vector3(0,90,0));
					}else if (prev.position.y>t.position.y &&  next.position.x>t.position.x) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["corner"];
						story.transform.Rotate(new Vector3(0,270,0));
					}else if (prev.position.y>t.position.y &&  next.position.x<t.position.x) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["corner"];
						story.transform.Rotate(new Vector3(0,0,0));
					}


				}else if (prev!=null && next==null) {

					// The end piece uses the direction of travel from prev. A move toward larger x
					// keeps the default facing, and a move toward smaller x turns it 180 degrees.
					if (t.position.x<prev.position.x) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["end"];
						story.transform.Rotate(new Vector3(0,180,0));
					}else if (t.position.x>prev.position.x) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["end"];
					}else if (t.position.y>prev.position.y) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["end"];
						story.transform.Rotate(new Vector3(0,90,0));
					}else if (t.position.y<prev.position.y) {
						story.GetComponent<Renderer>().sharedMaterial=namedArrows[themeName]["end"];
						story.transform.Rotate(new Vector3(0,270,0));
					}

				}

				// On an 8 by 6 grid this is 50, which draws arrows above the outline and
				// highlights at 48.
				story.GetComponent<Renderer>().sortingOrder = gridw*gridh+2;
				// Staggers the growth by 0.01 seconds per tile, so the fifth tile (i = 4) starts
				// growing 0.04 seconds after the first.
				StartCoroutine(GrowTile(story, i*0.01f));

				activeArrow.Add(story);
			}
		}
		/// <summary>
		/// Holds the tile at scale zero for the delay, then scales it linearly to full size over
		/// 0.07 seconds. For example, with delay 0.02 and 0.055 seconds elapsed, the counter reads
		/// 0.035 and the scale is 0.5.
		/// </summary>
		public IEnumerator GrowTile(GameObject tile, float delay) {

			float growspeed=0.07f;

			var cummutime = -delay;
			tile.transform.localScale=new Vector3(0f,0f,0f);
			while (cummutime < growspeed) {
				cummutime += Time.deltaTime;
				// Stops if the quad was destroyed, for example by KillArrow during growth.
				if (tile == null) {
					break;
				}
				if (cummutime > 0) {
					var newScale = cummutime/growspeed;
					tile.transform.localScale=new Vector3(newScale, newScale, newScale);
				}
				yield return new WaitForEndOfFrame();
			}
			// Snaps to exactly 1, because the last frame's counter can overshoot or undershoot
			// full size.
			if (tile) {
				tile.transform.localScale=new Vector3(1,1,1);
			}
		}
		/// <summary>
		/// Destroys every arrow quad and starts a new empty list for the next DrawArrow.
		/// </summary>
		public void KillArrow(){

			for (var i = 0; i < activeArrow.Count; i++) {
				Destroy(activeArrow[i]);
			}

			activeArrow.Clear();
			activeArrow=null;
			activeArrow=new List<GameObject>();
		}

		/// <summary>
		/// Converts the team to a highlight colour. Any team value not listed gets gray.
		/// </summary>
		public void HackySparkEditorOnlySetHighlight(int tileUid, PlayerTeam team) {
			var col=Color.gray;
			if(team==PlayerTeam.Ally) col=new Color(252f/255f, 161f/255f, 3f/255f, 255f/255f);
			else if(team==PlayerTeam.Enemy) col=new Color(0.6069782f, 0.4768599f, 0.66176474f, 1f);
			else if(team==PlayerTeam.Neutral) col=new Color(0.75f, 0.75f, 0.75f);
			HackySparkEditorOnlySetHighlight(tileUid, col);
		}

		/// <summary>
		/// Covers the tile's base with a plane 0.02 above it and hides the base renderer. If the
		/// uid maps to a null entry, it does nothing.
		/// </summary>
		public void HackySparkEditorOnlySetHighlight(int tileUid, Color color) {
			if (this.highlights == null) {
				this.highlights=new List<Highlight>();
			}

			
			var lMats=namedThemes[Themes.Highlight];
			GameObject tile = GetTileByUid(tileUid);
			if (tile != null) {
				var story = MeshTools.makePlane(1.0f, 1.0f, 1, 1);
				
				story.layer = LayerMask.NameToLayer("game.grid");
				story.transform.parent=allBoards.transform;
				story.name = name;
					
				story.GetComponent<Renderer>().sortingOrder = gridw*gridh;
				
				var tileBase = tile.transform.Find("base").gameObject;

				story.transform.position=tileBase.transform.position + new Vector3(0, 0.02f, 0);
				
				story.transform.rotation=Quaternion.identity;

				// Renderer.material gives this plane its own material instance, so the colour and
				// grainAmount set below do not change the shared theme material.
				story.GetComponent<Renderer>().material = lMats["gridbase"];
				story.GetComponent<Renderer>().material.color = color;
				story.GetComponent<Renderer>().material.SetFloat("grainAmount", 0);

				// Marked script, so only ClearHighlights(true) or ResetThemeByUid with script true
				// removes it.
				highlights.Add(new Highlight(){highlight=story, highlightUid=tileUid, theme=Themes.Highlight, script=true});


				GetTileByUid(tileUid).transform.Find("base").gameObject.GetComponent<Renderer>().enabled=false;
			}

		}

		/// <summary>
		/// With script false, this removes only highlights not marked script. With true, it removes
		/// all of them. For each one removed it resets the tile and destroys the plane.
		/// </summary>
		public void ClearHighlights(bool script=false) {
			if (this.highlights == null) {
				return;
			}
			for (var i = 0; i < this.highlights.Count; i++) {
				if (script || !this.highlights[i].script){
					// Passes noclear false so the reset does not call back into ClearHighlights
					// while this loop runs.
					ResetThemeByUidSilentOption(this.highlights[i].highlightUid, false, false);
					Destroy(this.highlights[i].highlight);
				}
			}
			if (script) {
				this.highlights.Clear();
			} else {
				this.highlights.RemoveAll((Highlight item) => {
					return !item.script;
				});
			}

			
		}

		/// <summary>
		/// In script mode this removes the highlight for this uid and resets that tile. Otherwise
		/// it clears the non-script highlights and then resets the tile.
		/// </summary>
		public void ResetThemeByUid(int tileUid, bool script=false) {
			
			if (script) {
				if (this.highlights == null) {
					return;
				}
				// Find returns only the first match, so a second highlight on the same uid stays
				// in place.
				var workHigh = highlights.Find((Highlight item) => {
					return item.highlightUid == tileUid;
				});
				if (workHigh != null) {
					ResetThemeByUidSilentOption(tileUid, false, false);
					Destroy(workHigh.highlight);
					highlights.Remove(workHigh);
				}
			} else {
				ResetThemeByUidSilentOption(tileUid, true, script);
			}
		}

		/// <summary>
		/// When noclear is true and highlights exist, this clears them first. It then restores the
		/// default corner and edge materials and hides the base, but only while a match is active.
		/// </summary>
		public void ResetThemeByUidSilentOption(int tileUid, bool noclear, bool script=false) {
			if (noclear && this.highlights != null && this.highlights.Count > 0) {
				ClearHighlights(script);
			}
			

			// The lookup runs before the match check, so tileUid must be a valid gridBoards index
			// even when no match is active.
			GameObject tile = GetTileByUid(tileUid);
			if (this.currentMatchService.currentMatch == null) {
				return;
			}
			var bottomLeftTick=tile.transform.Find("tl");
			bottomLeftTick.GetComponent<Renderer>().sharedMaterial = this.defaultTickCorner;
			
			var topLeftTick=tile.transform.Find("tr");
			topLeftTick.GetComponent<Renderer>().sharedMaterial = this.defaultTickCorner;

			var bottomRightTick=tile.transform.Find("bl");
			bottomRightTick.GetComponent<Renderer>().sharedMaterial = this.defaultTickCorner;

			var topRightTick=tile.transform.Find("br");
			topRightTick.GetComponent<Renderer>().sharedMaterial = this.defaultTickCorner;
			
			tile.transform.Find("base").GetComponent<Renderer>().enabled=false;
			tile.transform.Find("edge").GetComponent<Renderer>().sharedMaterial=this.defaultTickEdge;
		}

		/// <summary>
		/// Sets every tile active or inactive. GridViewMediator calls this when the visibility
		/// signal fires.
		/// </summary>
		public void OnSetGridTileVisibility(bool newVisibilityState) {

			for (int i = 0; i < gridBoards.Count; i++) {
				var tile = gridBoards[i];
				tile.SetActive(newVisibilityState);
			}
		}
		
	}

}
