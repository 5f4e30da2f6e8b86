using System;

namespace RalveZa
{
	/// <summary>
    /// Flags specifying which buttons to display on the InfoBar.
    /// </summary>
	[FlagsAttribute]
    public enum InfoBarButtonFlags
    {
        /// <summary>
        /// Each value is a single bit, so buttons can be combined, e.g. ProfileButton | ShopButton
        /// == 0xA.
        /// </summary>
        ActionOrBackButton = 0x1,
        ProfileButton = 0x2,
        RanksButton = 0x4,
        ShopButton = 0x8
    };

    /// <summary>
    /// Flags specifying which parts of the infobar are visible.
    /// </summary>
    [FlagsAttribute]
    public enum InfoBarVisibilityFlags
    {
        /// <summary>
        /// Flag bits that can be combined. Zero means no part is visible.
        /// </summary>
        ActionOrBack = 0x1,
        ProfileInfo = 0x2,
        NavBar = 0x4,
        CurrencyInfo = 0x8,
    };

	/// <summary>
	/// Lighting values held as separate fields: the main light, four point lights and SH
	/// coefficients.
	/// </summary>
	public struct LightingShaderValues
	{
		public UnityEngine.Vector4 senso_MainLightWorldDir;
		public UnityEngine.Color senso_MainLightColor;
		public UnityEngine.Vector4 senso_MainLightPositionRange;

		/// <summary>
		/// The X, Y and Z positions of the four lights are each packed into one Vector4, one light
		/// per component.
		/// </summary>
		public UnityEngine.Vector4 senso_4LightPosX0;
		public UnityEngine.Vector4 senso_4LightPosY0;
		public UnityEngine.Vector4 senso_4LightPosZ0;
		public UnityEngine.Vector4 senso_4LightAtten0;
		public UnityEngine.Color senso_LightColor0;
		public UnityEngine.Color senso_LightColor1;
		public UnityEngine.Color senso_LightColor2;
		public UnityEngine.Color senso_LightColor3;
		public UnityEngine.Vector3 senso_LightPosition0;
		public UnityEngine.Vector3 senso_LightPosition1;
		public UnityEngine.Vector3 senso_LightPosition2;
		public UnityEngine.Vector3 senso_LightPosition3;
		/// <summary>
		/// The array must hold seven packed entries.
		/// </summary>
		public UnityEngine.Vector4[] senso_SHCoeffs; // this is 7x vec3 packed into a vec4
	}
}
