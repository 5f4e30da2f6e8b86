/*
 * Spawns, animates and removes pooled highlight objects on map tiles, such as move, attack and
 * tutorial markers. Init must run first: it builds two row-major slot arrays, a base layer and a
 * top layer, each holding at most one highlight per tile, and it preloads a spawn pool for each
 * prefab. SetHighlight runs a coroutine that waits out any delay, replaces the slot's highlight,
 * spawns the prefab and starts the show and fall animations. Hiding despawns at once, except
 * attack-range tiles while delayed fading is on: those go into a list that Update fades each frame
 * and despawns when their time runs out. One-off extra highlights, one per type, are kept in a
 * separate dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using strange.extensions.mediation.impl;
using RalveZa;

namespace RalveZa
{
    public class TileHighlightsView : View
    {
        [Inject]
        public IMatchGridService gridService { get; set; }
            
        /// <summary>
        /// Delay in seconds per unit of distance, used to stagger highlights outward from an action
        /// centre in SetHighlightCoroutine.
        /// </summary>
        [Range(0,0.4f)]
        public float delayBetweenRanges;

        [Range(0,1)]
        public float fallDuration;

        [Range(0,2)]
        public float fallHeight;

        public AnimationCurve fallCurve;
        
        /// <summary>
        /// GetPrefabByTheme maps each highlight type to one of these prefabs, and Init creates one
        /// pool per distinct prefab.
        /// </summary>
        public GameObject attackRangePrefab;
        public GameObject attackActionPrefab;
        public GameObject attackBuildingActionPrefab;
        public GameObject attackASensoActionPrefab;
        public GameObject attackAoeActionPrefab;
        public GameObject attackChargePrefab;
        public GameObject movementPrefab;
        public GameObject movementEntrenchedPrefab;
        public GameObject movementChargePrefab;
        public GameObject unloadPrefab;
        public GameObject hideForestPrefab;
        public GameObject loadActionPrefab;
        public GameObject teleportActionPrefab;
        public GameObject highlightTilePrefab;
        public GameObject tapHerePrefab;
        public GameObject highlightBuildingPrefab;
        public GameObject highlightTutorialPrefab;
        public GameObject highlightAttackPrefab;
        public GameObject confirmPrefab;
        public GameObject enemyTapPrefab;
        public GameObject localPlayerTapPrefab;
        public GameObject healPrefab;
        public GameObject elevateTilePrefab;

        /// <summary>
        /// When on, hidden AttackRange highlights fade out over attackRangeFadeDuration instead of
        /// despawning at once, and attackRangeAlphaCurve maps the elapsed fraction 0..1 to an alpha
        /// multiplier.
        /// </summary>
        [Header("Delayed Attack Range")]
        public bool delayAttackRangeFade;
        public float attackRangeFadeDuration;
        public AnimationCurve attackRangeAlphaCurve;
        /// <summary>
        /// Attack-range highlights that are hidden but still fading; Update and
        /// SetHighlightCoroutine remove entries from it and despawn their objects.
        /// </summary>
        private List<TileHighlightFadeInfo> attackRangeFadingTiles = new List<TileHighlightFadeInfo>();
        /// <summary>
        /// One fading tile: when its fade began, the renderer material whose colour is changed, and
        /// a copy of the slot it came from.
        /// </summary>
        private struct TileHighlightFadeInfo
        {
            public float startTime;
            public Material fadeMaterial;
            public HighlightInfo info;

            public TileHighlightFadeInfo(float startTime, Material fadeMaterial, HighlightInfo info)
            {
                this.startTime = startTime;
                this.fadeMaterial = fadeMaterial;
                this.info = info;
            }
        }
        
        private int mapWidth;
        private int mapHeight;
        
        /// <summary>
        /// Base-layer slots indexed by y * mapWidth + x; a slot counts as empty when its animator
        /// is null.
        /// </summary>
        private HighlightInfo[] activeHighlightInfo;
        /// <summary>
        /// Second layer with the same indexing, so a tile can carry two highlights at once.
        /// </summary>
        private HighlightInfo[] topLayerHighlightInfo;
        /// <summary>
        /// This is a value type, so reading a slot yields a copy, and changes only stick once they
        /// are written back into the array, as SetHighlightCoroutine and HideHighlight do.
        /// </summary>
        private struct HighlightInfo
        {
            public Point2 pos;
            public int tileIndex;
            public Transform transform;
            public Animator animator;
            public TileHighlightType type;
            /// <summary>
            /// When set, HideHighlight leaves the slot alone and SetHighlightCoroutine will not
            /// replace it with a different type; ClearForceHighLight releases it on the base layer.
            /// </summary>
            public bool forceHighLight;
        }

        private SpawnPool highlightPool;
        /// <summary>
        /// At most one extra highlight object per type, kept apart from the per-tile slots.
        /// </summary>
        Dictionary<TileHighlightType, GameObject> extraHighlightGo = 
            new Dictionary<TileHighlightType, GameObject>();
        
        /// <summary>
        /// Original _Color of each attack-range material, keyed by material name and captured the
        /// first time it fades, so the colour can be restored before the object goes back to the
        /// pool.
        /// </summary>
        private Dictionary<string, Color> materialDefaultColors = new Dictionary<string, Color>();

        /// <summary>
        /// Must be called before any other member. Index example: with width 8, tile (3,2) gets
        /// index 2*8+3 = 19.
        /// </summary>
        public void Init(MapModel map)
        {
            mapWidth = map.width;
            mapHeight = map.height;
            activeHighlightInfo = new HighlightInfo[mapWidth * mapHeight];
            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    int index = y * mapWidth + x;
                    activeHighlightInfo[index].tileIndex = index;
                    activeHighlightInfo[index].pos = new Point2(x, y);
                }
            }
            
            topLayerHighlightInfo = new HighlightInfo[mapWidth * mapHeight];
            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    int index = y * mapWidth + x;
                    topLayerHighlightInfo[index].tileIndex = index;
                    topLayerHighlightInfo[index].pos = new Point2(x, y);
                }
            }
            
            
            // Pooled objects are children of this view's GameObject, and spawned instances use
            // local transforms and the pool's layer.
            highlightPool = PoolManager.Pools.Create("TileHighlights", gameObject);
            highlightPool.useLocalTransform = true;
            highlightPool.matchPoolLayer = true;

            // The arguments are the preload amount and the number of frames to spread the preload
            // over.
            InitPrefabPool(TileHighlightType.Attack, 5, 5);
            InitPrefabPool(TileHighlightType.AttackBuilding, 3, 5);
            InitPrefabPool(TileHighlightType.AttackSenso, 1, 5);
            InitPrefabPool(TileHighlightType.AttackAOE, 13, 7);
            InitPrefabPool(TileHighlightType.AttackRange, 64, 16);
            InitPrefabPool(TileHighlightType.AttackCharge, 16, 16);
            InitPrefabPool(TileHighlightType.Move, 64, 16);
            InitPrefabPool(TileHighlightType.MoveEntrenched, 32, 16);
            InitPrefabPool(TileHighlightType.MoveCharge, 64, 16);
            InitPrefabPool(TileHighlightType.Unload, 4, 4);
            InitPrefabPool(TileHighlightType.Load, 4, 4);
            InitPrefabPool(TileHighlightType.Teleport, 1, 1);
            InitPrefabPool(TileHighlightType.Highlight, 1, 1);
            InitPrefabPool(TileHighlightType.TapHere, 1, 1);
            InitPrefabPool(TileHighlightType.Forest, 1, 1);
            InitPrefabPool(TileHighlightType.HighlightBuilding, 1, 1);
            InitPrefabPool(TileHighlightType.HighlightTutorial, 1, 1);
            InitPrefabPool(TileHighlightType.HighlightAttack, 1, 1);
            InitPrefabPool(TileHighlightType.ElevateTile, 64, 16);
            InitPrefabPool(TileHighlightType.Confirm, 1, 1);
            InitPrefabPool(TileHighlightType.EnemyTap, 1, 1);
            InitPrefabPool(TileHighlightType.LocalPlayerTap, 1, 1);
            InitPrefabPool(TileHighlightType.Heal, 8, 1);

        }

        /// <summary>
        /// No pool is created when the prefab already has one, which happens when several types
        /// resolve to the same prefab. Time-spread preloading is enabled only when more than one
        /// frame is given. For example, Attack (5, 5) preloads 5 objects over 5 frames with a 0.3 s
        /// delay, while Teleport (1, 1) preloads one object without spreading and gets 0.4.
        /// </summary>
        private void InitPrefabPool(TileHighlightType t, int preloadAmount, int preloadFrames = 1)
        {
            GameObject highlightGO = GetPrefabByTheme(t);
            Transform prefab = highlightGO.transform;

            PrefabPool pool = highlightPool.GetPrefabPool(prefab);
            if (pool != null) return;

            pool = new PrefabPool(prefab);
            pool.preloadAmount = preloadAmount;
            pool.preloadTime = (preloadFrames > 1);
            pool.preloadFrames = preloadFrames;
            pool.preloadDelay = (preloadFrames>1)?0.3f:0.4f;
            highlightPool.CreatePrefabPool(pool);
        }

        /// <summary>
        /// Any type not listed, None included, falls back to movementPrefab.
        /// </summary>
        GameObject GetPrefabByTheme(TileHighlightType t)
        {
            switch (t)
            {
                case TileHighlightType.Attack:
                    return this.attackActionPrefab;
                case TileHighlightType.AttackBuilding:
                    return this.attackBuildingActionPrefab;
                case TileHighlightType.AttackSenso:
                    return this.attackASensoActionPrefab;
                case TileHighlightType.AttackAOE:
                    return this.attackAoeActionPrefab;
                case TileHighlightType.AttackRange:
                    return this.attackRangePrefab;
                case TileHighlightType.AttackCharge:
                    return this.attackChargePrefab;
                case TileHighlightType.Move:
                    return this.movementPrefab;
                case TileHighlightType.MoveEntrenched:
                    return this.movementEntrenchedPrefab;
                case TileHighlightType.MoveCharge:
                    return this.movementChargePrefab;
                case TileHighlightType.Unload:
                    return this.unloadPrefab;
                case TileHighlightType.Forest:
                    return this.hideForestPrefab;
                case TileHighlightType.EnemyTap:
                    return this.enemyTapPrefab;
                case TileHighlightType.LocalPlayerTap:
                    return this.localPlayerTapPrefab;
                case TileHighlightType.Load:
                    return this.loadActionPrefab;
                case TileHighlightType.Teleport:
                    return this.teleportActionPrefab;
                case TileHighlightType.Highlight:
                    return this.highlightTilePrefab;
                case TileHighlightType.TapHere:
                    return this.tapHerePrefab;
                case TileHighlightType.HighlightBuilding:
                    return this.highlightBuildingPrefab;
                case TileHighlightType.HighlightTutorial:
                    return this.highlightTutorialPrefab;
                case TileHighlightType.HighlightAttack:
                    return this.highlightAttackPrefab;
                case TileHighlightType.ElevateTile:
                    return this.elevateTilePrefab;
                case TileHighlightType.Confirm:
                    return this.confirmPrefab;
                case TileHighlightType.Heal:
                    return this.healPrefab;
                default:
                    return this.movementPrefab;
            }
        }
        
        /// <summary>
        /// Returns false with a default struct when the flat index is outside the map, or when the
        /// slot has no animator, meaning nothing is shown there. The top-layer lookup is checked
        /// against the base array's length, which matches because Init sizes both arrays the same.
        /// </summary>
        private bool GetHighlightByPosition(Point2 pos, bool topLayer, out HighlightInfo highlight)
        {
            int tileIndex = pos.y * mapWidth + pos.x;

            if (tileIndex < 0 || tileIndex >= activeHighlightInfo.Length)
            {
                highlight = new HighlightInfo();
                return false;
            }

            highlight = topLayer?topLayerHighlightInfo[tileIndex]:activeHighlightInfo[tileIndex];
            if (highlight.animator == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the base-layer flag is cleared; the highlight itself stays until something hides
        /// it.
        /// </summary>
        public void ClearForceHighLight(Point2 pos)
        {
            int tileIndex = pos.y * mapWidth + pos.x;

            if (tileIndex < 0 || tileIndex >= activeHighlightInfo.Length)
            {
                return;
            }

            activeHighlightInfo[tileIndex].forceHighLight = false;
        }
        
        /// <summary>
        /// Returns at once. The change happens in a coroutine after the delay and any distance
        /// stagger, so calls for the same tile take effect in order of their total wait, not in
        /// call order.
        /// </summary>
        public void SetHighlight(TileHighlightType t, Point2 pos, Point2 actionCenter, float delay = 0f, bool forceHighLight = false, bool topLayer = false)
        {
            StartCoroutine(SetHighlightCoroutine(t, pos, actionCenter, delay, forceHighLight, topLayer));
        }

        /// <summary>
        /// Sets the animator's isActive flag on an existing base-layer highlight, and does nothing
        /// for an empty tile.
        /// </summary>
        public void SetHighlightActive(Point2 pos, bool active)
        {
            HighlightInfo highlightInfo;
            if (!GetHighlightByPosition(pos, false, out highlightInfo)) 
                return;

            highlightInfo.animator.SetBool("isActive", active);
        }
        
        public void HideHighlight(Point2 pos, bool topLayer = false) 
        {
            HighlightInfo highlightInfo;
            if (!GetHighlightByPosition(pos, topLayer, out highlightInfo)) 
                return;
                
           HideHighlight(highlightInfo, topLayer);
        }
        
        /// <summary>
        /// Every top-layer slot is hidden, ElevateTile included, while forced highlights on either
        /// layer stay because HideHighlight skips them.
        /// </summary>
        public void HideAllHighlights()
        {
            for (int i = 0; i < activeHighlightInfo.Length; i++)
            {
                if (activeHighlightInfo[i].type != TileHighlightType.ElevateTile)
                {
                    HideHighlight(activeHighlightInfo[i]);
                }
            }
            // Uses the same index for both arrays, which works because they have the same length.
            // Base-layer ElevateTile highlights are kept by both loops.
            for (int i = 0; i < topLayerHighlightInfo.Length; i++)
            {
                HideHighlight(topLayerHighlightInfo[i], true);
                if (activeHighlightInfo[i].type != TileHighlightType.ElevateTile)
                {
                    HideHighlight(activeHighlightInfo[i], false);
                }
            }
        }

        /// <summary>
        /// Any earlier extra highlight of the same type is cleared first, so each type shows on at
        /// most one tile. When isActive is true, the animator flag is set only if the prefab has an
        /// Animator.
        /// </summary>
        public void SetExtraHighlight(TileHighlightType t, Point2 pos, bool isActive = false)
        {
            ClearExtraHighlight(t);
            
            GameObject highlightGO = GetPrefabByTheme(t);
            Transform prefab = highlightGO.transform;

            extraHighlightGo[t] = highlightPool.Spawn(prefab).gameObject;
            extraHighlightGo[t].name = $"{prefab.name}_x{pos.x}_y{pos.y}";
            extraHighlightGo[t].transform.position = gridService.TileToWorld(pos);
            if (isActive)
            {
                Animator anim = extraHighlightGo[t].GetComponent<Animator>();
                if (anim != null)
                {
                    anim.SetBool("isActive", true);
                }
            }
        }

        /// <summary>
        /// The dictionary entry is removed only after a despawn, so an object the pool no longer
        /// counts as spawned keeps its entry.
        /// </summary>
        public void ClearExtraHighlight(TileHighlightType t)
        {
            if (!extraHighlightGo.ContainsKey(t) ||
                extraHighlightGo[t] == null)
            {
                return;
            }
            
            if (highlightPool.IsSpawned(extraHighlightGo[t].transform))
            {
                highlightPool.Despawn(extraHighlightGo[t].transform);
                extraHighlightGo.Remove(t);
            }
        }

        /// <summary>
        /// Waits delay seconds, then a stagger of delayBetweenRanges times the rounded distance to
        /// actionCenter; passing Point2.zero as the centre means no stagger. Example: centre (1,1)
        /// and tile (4,5) are at distance 5, so with delayBetweenRanges 0.1 the extra wait is 0.5
        /// s.
        /// </summary>
        private IEnumerator SetHighlightCoroutine(TileHighlightType type, Point2 pos, Point2 actionCenter, float delay = 0f, bool forceHighLight = false, bool topLayer = false)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            
            if (actionCenter != Point2.zero)
            {
                float distance = Mathf.Round(Vector2.Distance(pos.ToVector2(), actionCenter.ToVector2()));
                yield return new WaitForSeconds(delayBetweenRanges * distance);
            }
            
            int tileIndex = pos.y * mapWidth + pos.x;

            if (tileIndex < 0 || tileIndex >= activeHighlightInfo.Length)
            {
                yield break;
            }

            // This is a copy of the slot; it is filled in below and written back.
            HighlightInfo currentHighlight = topLayer?topLayerHighlightInfo[tileIndex]:activeHighlightInfo[tileIndex];
            
            // If the current highlight, is the same as the new one, don't do anything.
            if (type == currentHighlight.type)
            {
                yield break;
            }
            
            // If there is any highlight, hide it.
            if (currentHighlight.type != TileHighlightType.None)
            {
                // A forced highlight of a different type blocks the new one entirely.
                if (currentHighlight.forceHighLight)
                {
                    yield break;
                }
                    
                HideHighlight(currentHighlight, topLayer);
            }
            
            
            // If a tile gets a new attack-range highlight while its previous one is still fading,
            // the fading object has its colour restored and is despawned now, so two objects never
            // sit on the same tile.
            if (type == TileHighlightType.AttackRange && delayAttackRangeFade)
            {
                TileHighlightFadeInfo info;
                // The loop runs over a copy because matching entries are removed from the list
                // inside it.
                TileHighlightFadeInfo[] infos = attackRangeFadingTiles.ToArray();
                for (int i = 0; i < infos.Length; i++)
                {
                    info = infos[i];
                    if (tileIndex == info.info.tileIndex)
                    {
                        RemoveFadingAttackTile(info);
                        attackRangeFadingTiles.Remove(info);
                    }
                }
            }
            GameObject prefabGO = GetPrefabByTheme(type);
            Transform prefab = prefabGO.transform;

            
            GameObject highlightGO = highlightPool.Spawn(prefab).gameObject;
            // The name carries the tile coordinates: for example, the prefab name followed by
            // _x3_y2.
            highlightGO.name = $"{prefab.name}_x{pos.x}_y{pos.y}";
            highlightGO.transform.position = gridService.TileToWorld(pos);
            currentHighlight.transform = highlightGO.transform;
            currentHighlight.animator = highlightGO.GetComponent<Animator>();
            // The animator is re-enabled because FallAnimCoroutine may have disabled it on an
            // earlier use of this pooled object. It is held at speed 0 until ShowHighlight starts
            // it.
            currentHighlight.animator.enabled = true;
            currentHighlight.animator.speed = 0;
            currentHighlight.type = type;
            currentHighlight.forceHighLight = forceHighLight;
            
            // Writes the copy back; without this step the slot would still read as empty.
            if (topLayer)
            {
                topLayerHighlightInfo[tileIndex] = currentHighlight;
            }
            else
            {
                activeHighlightInfo[tileIndex] = currentHighlight;
            }
            StartCoroutine(ShowHighlight(currentHighlight));
        }

        /// <summary>
        /// Restores the material's stored colour before despawning, so the pooled object is reused
        /// at full colour; the caller removes the list entry.
        /// </summary>
        void RemoveFadingAttackTile(TileHighlightFadeInfo info)
        {
            Color v = materialDefaultColors[info.fadeMaterial.name];
            info.fadeMaterial.SetColor("_Color", v);
            highlightPool.Despawn(info.info.transform);
        }
        
        /// <summary>
        /// Starts the animator, fires the show trigger and then runs the fall; empty slots and
        /// missing animators end it early.
        /// </summary>
        private IEnumerator ShowHighlight(HighlightInfo highlightInfo)
        {
            if (highlightInfo.type == TileHighlightType.None)
            {
                yield break;
            }
            
            if (highlightInfo.animator == null)
            {
                yield break;
            }
            
            highlightInfo.animator.speed = 1;
            highlightInfo.animator.SetTrigger("show");
            
            yield return StartCoroutine(FallAnimCoroutine(highlightInfo));
        }

        /// <summary>
        /// Highlights that carry TileElevatedHighlightView skip the scripted fall.
        /// </summary>
        bool ShouldHighlightFall(GameObject highlight)
        {
            //Check if the animation has built-in visual fall already
            TileElevatedHighlightView tileElevatedHighlight = highlight.GetComponent<TileElevatedHighlightView>();
            if (null != tileElevatedHighlight)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Moves the highlight down along fallCurve over fallDuration. For example, if the curve
        /// gives 0.5 at mid-time and fallHeight is 2, y is 1.045 at that point. The coroutine stops
        /// if the object is destroyed mid-fall.
        /// </summary>
        IEnumerator FallAnimCoroutine(HighlightInfo highlightInfo)
        {
            Transform t = highlightInfo.transform;
            float totalTime = 0;
            //Skip fall visual anim for heal highlights. They don't fall.
            if (highlightInfo.type != TileHighlightType.Heal && ShouldHighlightFall(highlightInfo.transform.gameObject))
            {
                while (totalTime < fallDuration)
                {
                    if (t == null)
                    {
                        yield break;
                    }

                    float p = fallCurve.Evaluate(totalTime / fallDuration);
                    Vector3 pos = t.localPosition;
                    pos.y = (p * fallHeight) + 0.045f; //Offset needed to partially fix z fighting with game board.
                    t.localPosition = pos;

                    totalTime += Time.deltaTime;
                    yield return null;
                }
            }

            if (t == null)
            {
                yield break;
            }
            
            Vector3 finalPos = t.localPosition;
            finalPos.y = 0.045f;//Offset needed to partially fix z fighting with game board.
            t.localPosition = finalPos;

            // For these three types, the coroutine waits the current state's length plus 0.1 s,
            // and if the animator is then in its loop state, the animator is switched off.
            if (highlightInfo.type == TileHighlightType.AttackRange || highlightInfo.type == TileHighlightType.Move || highlightInfo.type == TileHighlightType.MoveEntrenched)
            {
                yield return new WaitForSeconds(highlightInfo.animator.GetCurrentAnimatorStateInfo(0).length + 0.1f);
                if (highlightInfo.animator.GetCurrentAnimatorStateInfo(0).IsName("loop"))
                {
                    highlightInfo.animator.enabled = false;
                }
            }
        }
        
        /// <summary>
        /// Clears the slot's type, animator and transform through tileIndex, because the parameter
        /// is only a copy. Forced highlights return early and keep their slot. For a fading
        /// attack-range tile, renderer.material gives this renderer its own material instance; its
        /// default colour is stored once per name, and the tile is queued for fading instead of
        /// despawned.
        /// </summary>
        private void HideHighlight(HighlightInfo highlightInfo, bool topLayer = false)
        {
            if (highlightInfo.forceHighLight)
            {
                return;
            }

            if (highlightInfo.type == TileHighlightType.AttackRange && delayAttackRangeFade)
            {
                MeshRenderer mesh = highlightInfo.transform.GetComponentInChildren<MeshRenderer>();
                Material m = mesh.material;
                if (!materialDefaultColors.ContainsKey(m.name))
                {
                    Color col = m.GetColor("_Color");
                    materialDefaultColors[m.name] = col;
                }

                attackRangeFadingTiles.Add(new TileHighlightFadeInfo(Time.time, m, highlightInfo));
            }
            else if (highlightInfo.transform != null)
            {
                highlightPool.Despawn(highlightInfo.transform);
            }
            
            if (topLayer)
            {
                topLayerHighlightInfo[highlightInfo.tileIndex].type = TileHighlightType.None;
                topLayerHighlightInfo[highlightInfo.tileIndex].animator = null;
                topLayerHighlightInfo[highlightInfo.tileIndex].transform = null;
            }
            else
            {
                activeHighlightInfo[highlightInfo.tileIndex].type = TileHighlightType.None;
                activeHighlightInfo[highlightInfo.tileIndex].animator = null;
                activeHighlightInfo[highlightInfo.tileIndex].transform = null;
            }
        }
        
        /// <summary>
        /// Alpha is the stored default alpha times the curve value, not a running product: a
        /// default of 0.8 with a curve value of 0.5 gives 0.4. Once the elapsed time exceeds
        /// attackRangeFadeDuration, the tile is restored and despawned.
        /// </summary>
        void Update()
        {
            if (!delayAttackRangeFade)
            {
                return;
            }
            
            float now = Time.time;
            
            // The loop runs over a copy because finished entries are removed during it.
            foreach (TileHighlightFadeInfo info in attackRangeFadingTiles.ToArray())
            {
                Color tileColor = materialDefaultColors[info.fadeMaterial.name];
                if (now - info.startTime > attackRangeFadeDuration)
                {
                    RemoveFadingAttackTile(info);
                    attackRangeFadingTiles.Remove(info);
                    continue;
                }

                float alpha = attackRangeAlphaCurve.Evaluate((now - info.startTime)/attackRangeFadeDuration);
                tileColor.a *= alpha;
                info.fadeMaterial.SetColor("_Color", tileColor);
            }
        }
    }
}
