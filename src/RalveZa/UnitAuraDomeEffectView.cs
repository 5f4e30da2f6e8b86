/*
 * Draws a unit's aura as a scaled dome tinted with the player's colour, shown and hidden through
 * the animator's isVisible flag.
 */
using System;
using UnityEngine;

namespace RalveZa
{ public class UnitAuraDomeEffectView : UnitAuraEffectView
    {
        public Animator       animator;
        public MeshRenderer   domeMeshRenderer;
        public MeshRenderer   borderMeshRenderer;

        public Material simpleMaterial;
        public Material fancyMaterial;

        private void Awake()
        {
            MaterialUtil.MakeMaterialsUniqueInObject(this.gameObject);
        }
        
        /// <summary>
        /// The scale is twice the range minus 0.2, so range 2 gives 3.8. The dome gets a copy of
        /// the simple or fancy material based on the graphics preference; if that throws, the error
        /// is logged and the existing material is kept. Both renderers keep their material's alpha
        /// and take the player's RGB.
        /// </summary>
        public override void Init(UnitView unitView, int range, Color playerColor)
        {
            animator.SetBool("isVisible", false);
            transform.localScale = Vector3.one * (range * 2 - 0.2f);
            try
            {
                var mat = PlayerPrefsInt.IsSetAndActive(PlayerPrefsInt.GFX_SIMPLE.key) ? simpleMaterial : fancyMaterial;
                domeMeshRenderer.material = new Material(mat);
            }
            catch (Exception)
            {
                Logger.Error("Aura Material is not working as it should!!!!");
            }
            
            playerColor.a = domeMeshRenderer.material.GetColor("_Color").a;
            domeMeshRenderer.material.SetColor("_Color", playerColor);

            playerColor.a = borderMeshRenderer.material.GetColor("_TintColor").a;
            borderMeshRenderer.material.SetColor("_TintColor", playerColor);
        }

        public override void ActivateVisuals()
        {
            animator.SetBool("isVisible", true);
        }

        public override void DeactiveVisuals()
        {
            animator.SetBool("isVisible", false);
        }
    }}
