using UnityEngine;

namespace RalveZa
{
    public static class SphericalHarmonicsUtil
    {
        // --------------
        // Calculation helper functions
        //

        static float fSqrtPI = Mathf.Sqrt(3.14159265f);
        /// <summary>
        /// Basis constants divided by sqrt(pi); for example fC0 = 1/(2*1.7725), about 0.2821, the
        /// L0 basis value.
        /// </summary>
        static float fC0 = 1.0f/(2.0f*fSqrtPI);
        static float fC1 = Mathf.Sqrt(3.0f)/(3.0f*fSqrtPI);
        static float fC2 = Mathf.Sqrt(15.0f)/(8.0f*fSqrtPI);
        static float fC3 = Mathf.Sqrt(5.0f)/(16.0f*fSqrtPI);
        static float fC4 = 0.5f*fC2;

        /// <summary>
        /// Expects the 27-float layout from AddSH*; returns seven vectors in the order SHAr, SHAg,
        /// SHAb, SHBr, SHBg, SHBb, SHC.
        /// </summary>
        public static Vector4[] CalcShaderSHCoeffs( float[] coefficients )
        {
            Vector4[] shaderCoefficients = new Vector4[7];
            for ( int i = 0 ; i < 3 ; ++i )
            {
                shaderCoefficients[i].x = -fC1 * coefficients[i+9];
                shaderCoefficients[i].y = -fC1 * coefficients[i+3];
                shaderCoefficients[i].z =  fC1 * coefficients[i+6];
                // The L0 term is folded with part of band 6 so that the shader can evaluate z
                // squared without a separate constant term.
                shaderCoefficients[i].w =  fC0 * coefficients[i+0] - fC3*coefficients[i+18];
            }

            for ( int i = 0 ; i < 3 ; ++i )
            {
                shaderCoefficients[i+3].x =  fC2 * coefficients[i+12];
                shaderCoefficients[i+3].y = -fC2 * coefficients[i+15];
                shaderCoefficients[i+3].z =  3.0f*fC3 * coefficients[i+18];
                shaderCoefficients[i+3].w = -fC2 * coefficients[i+21];
            }

            shaderCoefficients[6].x =  fC4 * coefficients[24];
            shaderCoefficients[6].y =  fC4 * coefficients[25];
            shaderCoefficients[6].z =  fC4 * coefficients[26];
            // The w component of the seventh vector is fixed at 1 and does not depend on any
            // coefficient.
            shaderCoefficients[6].w =  1.0f;

            return shaderCoefficients;
        }

        /// <summary>
        /// Fill in the SH coefficients from a base ambient term. Color should be the value at
        /// the horizon and opposite (straight down), since the actual SH function is quite
        /// forgiving from there.
        /// </summary>
        public static void AddSHAmbientLight( Color color, float[] coefficients )
        {
            // fC is 2*sqrt(pi), about 3.545, the inverse of the 0.2821 L0 basis value, so
            // evaluating the shader gives back the colour: 1.0 red in gives 1.0 red out.
            float fC = 2.0f * Mathf.Sqrt(Mathf.PI);

            // make it so the average SH value is the average ambient color (fC*1.7725 is the L0 ambient SH value)
            //   and then boost it above a bit so that there's atleast some light even totally opposite the ambient light direction
            //     (hackfully estimates the bounce light contribution from an ambient directional light).
            //
            // note that we aren't acting like this is real -- 'ambient' is supposed to be overridden by lights which you may want
            // occlude with SH if you believe indirect light won't really matter for that situation. bouncing up from ground and down from sky are both valid.
            coefficients[0] += color.r * fC;
            coefficients[1] += color.g * fC;
            coefficients[2] += color.b * fC;
        }

        /// <summary>
        /// SH coefficients are added onto the existing values to provide the directional light.
        /// direction is the way the light travels (a light's forward), so the side facing against
        /// it is lit.
        /// </summary>
        public static void AddSHDirectionalLight( Color color, Vector3 direction, float intensity, float[] coefficients )
        {
            float fC0 = 0.2820948f;
            float fC1 = 0.48860252f;
            float fC2 = 1.0925485f;
            float fC3 = 0.9461747f;
            float fC4 = 0.54627424f;
            float fCOneThird = 1.0f/3.0f;

            // These nine values are the real SH basis for bands 0 to 2 evaluated at direction; the
            // sign of each term must match the unpacking in CalcShaderSHCoeffs.
            float[] SH = new float[9];
            SH[0] = fC0;
            SH[1] = direction.y * fC1;
            SH[2] = -direction.z * fC1;
            SH[3] = direction.x * fC1;
            SH[4] = direction.x * direction.y * fC2;
            SH[5] = -direction.y * direction.z * fC2;
            SH[6] = (direction.z*direction.z - fCOneThird) * fC3;
            SH[7] = -direction.x * direction.z * fC2;
            SH[8] = (direction.x * direction.x - direction.y * direction.y) * fC4;

            // the rms of SH[0] is 2.956793 so we need to multiple the radiance by this to get the
            // contribution increase to ground irradiance.
            float fC = 2.956793f;

            // double the intensity: roughly half of it goes to bounce light and half to direct light.
            intensity = intensity*2.0f;

            // Each band l writes r, g and b at 3*l, 3*l+1 and 3*l+2; the scaling is 2*2.956793,
            // about 5.91 times intensity.
            for ( int l = 0 ; l < 9 ; ++l )
            {
                float fCoeff = SH[l];
                coefficients[3*l+0] += fCoeff * color.r * intensity * fC;
                coefficients[3*l+1] += fCoeff * color.g * intensity * fC;
                coefficients[3*l+2] += fCoeff * color.b * intensity * fC;
            }
        }

        /// <summary>
        /// SH coefficients are added onto the existing values to provide the point light.
        /// </summary>
        public static void AddSHPointLight( Color color, Vector3 position, float range, float intensity, float[] coefficients, Vector3 probePosition )
        {
            // A probe that sits exactly at the light gives a zero diff, and normalized then
            // returns a zero direction.
            Vector3 diff = position - probePosition;

            // the constant is arbitrary but it's basically L^-2 (falloff) ^-1 at the range distance --
            // keep the multiplication in there because it only makes sense if it's paired with the non-cst divisor
            var cst = 1.0f/(1.0f + 25.0f * diff.sqrMagnitude / (range*range) );
                
            // Point lights are approximated as directional lights shining from the light toward
            // the probe.
            AddSHDirectionalLight( color, -diff.normalized, intensity * cst, coefficients );
        }
    }
}
