/*
 * Shows a baked static copy of a skinned mesh while the animator is in one of the registered still
 * states. Each LateUpdate compares the wrapper's current state with "Base Layer." plus each still
 * state name. The first match calls Init, which waits 0.2 seconds and then bakes the
 * SkinnedMeshRenderer into a new MeshFilter and MeshRenderer. After that, the two renderers are
 * switched on and off as the state changes. Still states are stored here, handed to the wrapper on
 * enable and cleared from it on disable, so SetupAnimator and AddStillState must run before
 * OnEnable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
    //this script attempts to freeze unit in IDLE when idle.
    public class UnitFreezeWhenIdle : MonoBehaviour 
    {
        public Animator unitAnimator;

        public TurboAnimatorWrapper animatorWrapper;

        MeshFilter filter;

        MeshRenderer meshRenderer;

        SkinnedMeshRenderer skinner;

        List<string> stillStates = new List<string>();

        public void SetupAnimator(TurboAnimatorWrapper animator)
        {
            animatorWrapper = animator;
        }

        public void AddStillState(string stateName)
        {
            stillStates.Add(stateName);
        }

        /// <summary>
        /// The flag is never reset, so only one bake coroutine ever starts, even though LateUpdate
        /// keeps calling Init while filter is still null.
        /// </summary>
        bool isInitializing = false;
        public void Init()
        {
            if( isInitializing == true )
            {
                return;    
            }
            isInitializing = true;
            skinner = GetComponent<SkinnedMeshRenderer>();
            StartCoroutine( WaitThenBake() );
        }

        IEnumerator WaitThenBake()
        {
            yield return new WaitForSeconds(0.2f);
            // With no SkinnedMeshRenderer on this object nothing is baked and filter stays null,
            // so each later Init call stops at the guard.
            if( skinner != null )
            {
                filter = gameObject.AddComponent<MeshFilter>();
                meshRenderer = gameObject.AddComponent<MeshRenderer>();
                // The mesh holds whatever pose the animator has when the 0.2 second wait ends.
                skinner.BakeMesh(filter.mesh);

                // Shadow settings and the material are copied so the baked mesh renders like the
                // skinned one; it stays hidden until a still state switches it on.
                meshRenderer.shadowCastingMode = skinner.shadowCastingMode;
                meshRenderer.receiveShadows = skinner.receiveShadows;
                meshRenderer.material = skinner.material;

                meshRenderer.enabled = false;
            }
        }

        void OnEnable()
        {
            if( animatorWrapper != null)
            {
                foreach(var state in stillStates)
                {
                    animatorWrapper.AddStillState(state);
                }
            }
        }

        void OnDisable()
        {
            // Disabling turns the skinned renderer back on so the unit is not left showing the
            // frozen mesh.
            if( skinner != null && filter != null && filter.mesh != null)
            {
                skinner.enabled = true;
                meshRenderer.enabled = false;
            }

            if( animatorWrapper != null)
            {
                animatorWrapper.ClearStillStates();
            }
        }

        void LateUpdate()
        {
            if( animatorWrapper == null )
            {
                return;
            }

            bool showBaked = false;
            foreach(var state in stillStates)
            {

                // The prefix restricts matching to base layer states; any match sets showBaked.
                if(animatorWrapper.IsCurrentStateName("Base Layer." + state ))
                {
                    showBaked = true;
                }
            }

            if( showBaked )
            {
                // The bake starts on the first still-state frame, and the swap happens on a later
                // frame once filter has been created.
                if( filter == null )
                {
                    Init();
                }
                else if( skinner != null && filter.mesh != null)
                {
                    skinner.enabled = false;
                    meshRenderer.enabled = true;
                }
            }
            else
            {
                if( skinner != null && filter != null && filter.mesh != null)
                {
                    skinner.enabled = true;
                    meshRenderer.enabled = false;
                }
            }
        }
    }
}
