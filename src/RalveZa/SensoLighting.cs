using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// Driver for applying Senso's cheap&cheerful lighting.
    /// </summary>
    [ExecuteInEditMode]
    public class SensoLighting : View
    {
        // == PUBLIC FIELDS ==

        /// <summary>
        /// Shouldn't even be an option, but if you need to set this
        /// script to continually remap lighting then here you go.
        /// </summary>
        public bool updateContinuous = false;

        // ------------------------------------------------------------
        //
        //  == WHAT THIS SCRIPT DOES ==
        //
        /// <summary>
        /// This is the lighting configuration... we want to pull the main
        /// directional light, any point lights, and set up our shader accordingly.
        /// </summary>
        public Light mainLight;
        /// <summary>
        /// Refilled by RefreshLights on every UpdateInternal, so values set in the inspector are
        /// overwritten with the enabled lights found under this transform.
        /// </summary>
        public Light[] dirLights;
        public Light[] pointLights;

        // ------------------------------------------------------------
        //
        // == ON CONFIGURATION ==
        //
        /// <summary>
        /// If this isn't null, then this script will look beneath this
        /// transform for materials and only update these. If it's null,
        /// this script will find all lit objects in the scene (surprisingly
        /// cheap operation) and update them all.
        /// </summary>
        public GameObject litObjectRoot;

        /// <summary>
        /// If enabled, this script will attempt to override the Unity SH ambient term
        /// that is calculated on the CPU. By default, the SH ambient term is calculated
        /// using the RenderSettings.ambientColor; this allows for supplying our own
        /// override.
        /// </summary>
        public bool overrideAmbient = false;

        /// <summary>
        /// When overrideAmbient is enabled, this is the color of the ambient term we
        /// will use to blend in as a fallback color.
        /// </summary>
        public Color overrideAmbientColor;

        // ------------------------------------------------------------
        //
        // == INTERNAL ==
        //

        /// <summary>
        /// Stores the coefficients after calculating them (performance reasons)
        /// </summary>
        private float[] dirLightSHCoeff = null;

        /// <summary>
        /// Set when this instance is bound to the signal indicating when to
        /// rebind these materials.
        /// </summary>
        private bool signalBound = false;

        /// <summary>
        /// A copy of the values that were calculated by the last Update(). Kept
        /// around so that materials for individual entities may be updated in
        /// the Home app when their definitions are reloaded.
        /// </summary>
        private LightingShaderValues shaderValues;

        // == INJECTIONS ==

        [Inject]
        public UpdateSensoLightingSignal updateSensoLightingSignal { get; set; }

        /// <summary>
        /// Lighting is computed and applied before the signal is bound, so a fresh instance lights
        /// its materials at once even if injection has not happened yet.
        /// </summary>
        private void OnEnable()
        {
            UpdateInternal();
            // if the signal is not null, then bind. Otherwise wait for the signal
            // to be instantiated.
            StartCoroutine( BindSignal() );
        }

        /// <summary>
        /// Removing the listener only when signalBound is set keeps a disable that lands before
        /// injection from touching a null signal.
        /// </summary>
        private void OnDisable()
        {
            if ( signalBound )
            {
                updateSensoLightingSignal.RemoveListener( OnSensoLightsUpdatedGlobally );
                signalBound = false;
            }
        }

        /// <summary>
        /// Waits for injection to fill the signal instead of failing in OnEnable; the signalBound
        /// guard stops a second enable from adding a duplicate listener.
        /// </summary>
        private IEnumerator BindSignal()
        {
            if ( signalBound )
            {
                yield break;
            }

            while ( updateSensoLightingSignal == null )
            {
                yield return null;
            }
            updateSensoLightingSignal.AddListener( OnSensoLightsUpdatedGlobally );
            signalBound = true;
        }

        private void Update()
        {
            // In edit mode this runs every editor update, so lights moved in the scene view show
            // up without entering play mode.
            if ( updateContinuous || ( Application.isEditor && !Application.isPlaying ) )
            {
                UpdateInternal();
            }
        }

        /// <summary>
        /// Shared update routine used by both OnEnable and Update.
        /// </summary>
        private void UpdateInternal()
        {
            // always collect up the lights to use for our updates.
            RefreshLights();

            // calculate the spherical harmonic coefficients for our directional lights...
            // there can be a lot, but we need to iterate over them once per frame.
            CalcDirLightCoeff();

            // always calculate our shader values because we change the position of the lights
            // when lighting with more than just the object
            CalculateShaderValues();

            // apply our lighting values to only the object hierarchy, if set
            if ( litObjectRoot != null )
            {
                ApplyToObjectsUnderRoot();
            }
                // or just set them all globally
            else
            {
                ApplyGlobally();
            }
        }

        // == GETTERS ==

        public LightingShaderValues GetShaderValues()
        {
            return shaderValues;
        }

        // == HELPERS ==

        /// <summary>
        /// Take our directional and point lights and populate the shaderValues field.
        /// </summary>
        private void CalculateShaderValues()
        {
            // Fallbacks when no main light is found: black colour and zero intensity, so the main
            // light adds nothing while the direction still stays a unit vector.
            Vector3 mainLightWorldPosition = Vector3.one;
            Color mainLightColor = Color.black;
            float mainLightIntensity = 0;
            Vector3 mainLightDirection = -Vector3.one.normalized;

            if ( mainLight != null )
            {
                mainLightWorldPosition = mainLight.transform.position;
                mainLightColor = mainLight.color;
                mainLightIntensity = mainLight.intensity;
                mainLightDirection = -mainLight.transform.forward;
            }

            // Exactly four point-light slots are read below; with five or more enabled point
            // lights the extras are dropped without warning.
            List<Vector3> pointLightPositions = pointLights.Select( p => p.transform.position ).ToList();
            // zero pad up to 4
            for ( int i = pointLightPositions.Count ; i < 4 ; ++i )
            {
                pointLightPositions.Add( Vector3.zero );
            }

            List<Color> pointLightColors = pointLights.Select( p => p.color * p.intensity ).ToList();
            // zero pad up to 4
            for ( int i = pointLightColors.Count ; i < 4 ; ++i )
            {
                pointLightColors.Add( Color.black );
            }

            // A point light with range zero yields an infinite attenuation here, because the float
            // division does not throw.
            List<float> pointLightAttenuations = pointLights.Select( p => 1.0f/p.range ).ToList();
            // zero pad up to 4
            for ( int i = pointLightAttenuations.Count ; i < 4 ; ++i )
            {
                pointLightAttenuations.Add( 0.0f );
            }

            float[] pointLightPosX = pointLightPositions.Select( p => p.x ).ToArray();
            float[] pointLightPosY = pointLightPositions.Select( p => p.y ).ToArray();
            float[] pointLightPosZ = pointLightPositions.Select( p => p.z ).ToArray();

            // set up the shader
            shaderValues.senso_MainLightWorldDir = new Vector4( mainLightDirection.x, mainLightDirection.y, mainLightDirection.z, 1.0f );
            // Intensity is folded into the colour, and the w component ends up zero whatever the
            // intensity.
            shaderValues.senso_MainLightColor = new Vector4( mainLightColor.r, mainLightColor.g, mainLightColor.b, 0.0f ) * mainLightIntensity;
            shaderValues.senso_MainLightPositionRange = new Vector4( mainLightWorldPosition.x, mainLightWorldPosition.y, mainLightWorldPosition.z, 1.0f );
            
            // pass our 4 light arrays in as separate Vector4s for performance on some platforms
            shaderValues.senso_4LightPosX0 = new Vector4( pointLightPosX[0], pointLightPosX[1], pointLightPosX[2], pointLightPosX[3] );
            shaderValues.senso_4LightPosY0 = new Vector4( pointLightPosY[0], pointLightPosY[1], pointLightPosY[2], pointLightPosY[3] );
            shaderValues.senso_4LightPosZ0 = new Vector4( pointLightPosZ[0], pointLightPosZ[1], pointLightPosZ[2], pointLightPosZ[3] );
            shaderValues.senso_4LightAtten0 = new Vector4( pointLightAttenuations[0], pointLightAttenuations[1], pointLightAttenuations[2], pointLightAttenuations[3] );

            shaderValues.senso_LightColor0 = pointLightColors[0];
            shaderValues.senso_LightColor1 = pointLightColors[1];
            shaderValues.senso_LightColor2 = pointLightColors[2];
            shaderValues.senso_LightColor3 = pointLightColors[3];

            shaderValues.senso_LightPosition0 = pointLightPositions[0];
            shaderValues.senso_LightPosition1 = pointLightPositions[1];
            shaderValues.senso_LightPosition2 = pointLightPositions[2];
            shaderValues.senso_LightPosition3 = pointLightPositions[3];

            // pack the spherical harmonic coefficients into 7 floats
            shaderValues.senso_SHCoeffs = SphericalHarmonicsUtil.CalcShaderSHCoeffs( dirLightSHCoeff );
        }

        /// <summary>
        /// Throw our global properties onto the materials beneath our root object, if set.
        /// Otherwise, look for all materials and set the global properties on all materials.
        /// </summary>
        public void ApplyToObjectsUnderRoot()
        {
            // Materials are gathered again on every call, so renderers added under the root since
            // the last pass are picked up as well.
            Material[] allObjectRootMaterials = global::MaterialUtil.GetAllMaterials( litObjectRoot, true );
            foreach ( Material m in allObjectRootMaterials )
            {
                ApplyToMaterial( m );
            }
        }

        /// <summary>
        /// Simply apply all globally -- generally kinda slow when complex
        /// scenes are involved.
        /// </summary>
        public void ApplyGlobally()
        {
            // Globals only reach materials that do not set the same properties themselves; any
            // material set through ApplyToMaterial keeps its own values.
            Shader.SetGlobalVector( "senso_MainLightWorldDir", shaderValues.senso_MainLightWorldDir );
            Shader.SetGlobalVector( "senso_MainLightColor", shaderValues.senso_MainLightColor );
            Shader.SetGlobalVector( "senso_MainLightPositionRange", shaderValues.senso_MainLightPositionRange );
                
            Shader.SetGlobalVector( "senso_4LightPosX0", shaderValues.senso_4LightPosX0 );
            Shader.SetGlobalVector( "senso_4LightPosY0", shaderValues.senso_4LightPosY0 );
            Shader.SetGlobalVector( "senso_4LightPosZ0", shaderValues.senso_4LightPosZ0 );
            Shader.SetGlobalVector( "senso_4LightAtten0", shaderValues.senso_4LightAtten0 );
            Shader.SetGlobalColor( "senso_LightColor0", shaderValues.senso_LightColor0 );
            Shader.SetGlobalColor( "senso_LightColor1", shaderValues.senso_LightColor1 );
            Shader.SetGlobalColor( "senso_LightColor2", shaderValues.senso_LightColor2 );
            Shader.SetGlobalColor( "senso_LightColor3", shaderValues.senso_LightColor3 );
            Shader.SetGlobalVector( "senso_LightPosition0", shaderValues.senso_LightPosition0 );
            Shader.SetGlobalVector( "senso_LightPosition1", shaderValues.senso_LightPosition1 );
            Shader.SetGlobalVector( "senso_LightPosition2", shaderValues.senso_LightPosition2 );
            Shader.SetGlobalVector( "senso_LightPosition3", shaderValues.senso_LightPosition3 );

            // This branch is not reached while CalculateShaderValues runs first, since
            // CalcShaderSHCoeffs always returns an array; the null check matters for a default
            // struct.
            if ( shaderValues.senso_SHCoeffs == null )
            {
                StartCoroutine( DispatchUpdateWhenAble() );
                return;
            }

            Shader.SetGlobalVector( "senso_SHAr", shaderValues.senso_SHCoeffs[0] );
            Shader.SetGlobalVector( "senso_SHAg", shaderValues.senso_SHCoeffs[1] );
            Shader.SetGlobalVector( "senso_SHAb", shaderValues.senso_SHCoeffs[2] );
            Shader.SetGlobalVector( "senso_SHBr", shaderValues.senso_SHCoeffs[3] );
            Shader.SetGlobalVector( "senso_SHBg", shaderValues.senso_SHCoeffs[4] );
            Shader.SetGlobalVector( "senso_SHBb", shaderValues.senso_SHCoeffs[5] );
            Shader.SetGlobalVector( "senso_SHC", shaderValues.senso_SHCoeffs[6] );

            // Tells every other SensoLighting that the globals changed; the instance id lets the
            // sender ignore its own broadcast.
            StartCoroutine( DispatchUpdateWhenAble() );
        }

        /// <summary>
        /// The dispatch is deferred until injection has filled the signal, so an edit-mode or early
        /// call never dispatches on null.
        /// </summary>
        private IEnumerator DispatchUpdateWhenAble()
        {
            while ( updateSensoLightingSignal == null )
            {
                yield return null;
            }
            updateSensoLightingSignal.Dispatch( GetInstanceID() );
        }

        /// <summary>
        /// *** YOU MUST CALL 'CalculateShaderValues' FIRST ***
        /// Throw our lighting values onto the supplied material.
        /// </summary>
        public void ApplyToMaterial( Material m )
        {
            // Values come from the last CalculateShaderValues; a call made before any update
            // writes the zeroed defaults of the struct.
            m.SetVector( "senso_MainLightWorldDir", shaderValues.senso_MainLightWorldDir );
            m.SetVector( "senso_MainLightColor", shaderValues.senso_MainLightColor );
            m.SetVector( "senso_MainLightPositionRange", shaderValues.senso_MainLightPositionRange );
                
            m.SetVector( "senso_4LightPosX0", shaderValues.senso_4LightPosX0 );
            m.SetVector( "senso_4LightPosY0", shaderValues.senso_4LightPosY0 );
            m.SetVector( "senso_4LightPosZ0", shaderValues.senso_4LightPosZ0 );
            m.SetVector( "senso_4LightAtten0", shaderValues.senso_4LightAtten0 );

            m.SetColor( "senso_LightColor0", shaderValues.senso_LightColor0 );
            m.SetColor( "senso_LightColor1", shaderValues.senso_LightColor1 );
            m.SetColor( "senso_LightColor2", shaderValues.senso_LightColor2 );
            m.SetColor( "senso_LightColor3", shaderValues.senso_LightColor3 );

            m.SetVector( "senso_LightPosition0", shaderValues.senso_LightPosition0 );
            m.SetVector( "senso_LightPosition1", shaderValues.senso_LightPosition1 );
            m.SetVector( "senso_LightPosition2", shaderValues.senso_LightPosition2 );
            m.SetVector( "senso_LightPosition3", shaderValues.senso_LightPosition3 );

            if ( shaderValues.senso_SHCoeffs == null  )
            {
                return;
            }

            m.SetVector( "senso_SHAr", shaderValues.senso_SHCoeffs[0] );
            m.SetVector( "senso_SHAg", shaderValues.senso_SHCoeffs[1] );
            m.SetVector( "senso_SHAb", shaderValues.senso_SHCoeffs[2] );
            m.SetVector( "senso_SHBr", shaderValues.senso_SHCoeffs[3] );
            m.SetVector( "senso_SHBg", shaderValues.senso_SHCoeffs[4] );
            m.SetVector( "senso_SHBb", shaderValues.senso_SHCoeffs[5] );
            m.SetVector( "senso_SHC", shaderValues.senso_SHCoeffs[6] );
        }

        /// <summary>
        /// Fires when some SensoLighting has recalculated its lighting values. Affects
        /// SensoLighting that isn't locally attached, but that has a litObjectRoot
        /// setup.
        /// </summary>
        public void OnSensoLightsUpdatedGlobally( int guid )
        {
            // If we're the ones updating, don't take our own update as a global one
            // and update for nothing.
            if ( guid == GetInstanceID() )
            {
                return;
            }
            // Only rooted instances respond, since the globals already changed through the
            // broadcast; this also stops two global instances from triggering each other forever.
            if ( litObjectRoot != null )
            {
                UpdateInternal();
            }
        }

        /// <summary>
        /// Refresh all lights in the world. As a policy, set only one light
        /// to do shadows.
        /// </summary>
        private void RefreshLights()
        {
            // Includes lights on this GameObject itself, and disabled child GameObjects are
            // skipped because the includeInactive argument is not given.
            Light[] lightsUnderMe = GetComponentsInChildren<Light>();
            dirLights = lightsUnderMe.Where( l => l.type == LightType.Directional && l.enabled ).ToArray();
            pointLights = lightsUnderMe.Where( l => l.type == LightType.Point && l.enabled ).ToArray();

            // Main light is the first enabled directional light that casts shadows; failing that,
            // the first whose name contains "main" in any case, else null.
            mainLight = dirLights.FirstOrDefault( l => l.shadows != LightShadows.None && l.enabled );

            // if we didn't find a main light, then try to find one that "looks" like the
            // main light
            if ( mainLight == null )
            {
                mainLight = dirLights.FirstOrDefault( l => l.gameObject.name.ToLower().Contains( "main" ) );
            }
        }

        /// <summary>
        /// Calculate all the coefficients in the world...
        /// </summary>
        private void CalcDirLightCoeff()
        {
            // 27 floats hold nine SH bands times RGB, laid out as 3*band+channel; a fresh array
            // each call keeps earlier lights from adding up across frames.
            dirLightSHCoeff = new float[ 27 ];

            // if we're overriden, override the SH ambient. overrideAmbientColor should be the desired
            // color at the horizon -- it does not add on top of the other color bits.
            if ( overrideAmbient )
            {
                SphericalHarmonicsUtil.AddSHAmbientLight( overrideAmbientColor, dirLightSHCoeff );
            }
            else
            {
                SphericalHarmonicsUtil.AddSHAmbientLight( RenderSettings.ambientLight, dirLightSHCoeff );
            }

            // add in the other directional lights -- hard coded arrays because
            // this function should really only be calculated once a frame.
            foreach ( Light l in dirLights )
            {
                // The main light is skipped because it goes to the shader as its own direction and
                // colour and must not be counted twice through SH.
                if ( l == mainLight || !l.enabled )
                {
                    continue;
                }

                SphericalHarmonicsUtil.AddSHDirectionalLight( l.color, l.transform.forward, l.intensity, dirLightSHCoeff );
            }
        }
    }
}
