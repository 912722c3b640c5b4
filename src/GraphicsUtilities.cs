/*
 * Reads and writes only the alpha of a material's _TintColor, keeping its RGB channels unchanged.
 */
using UnityEngine;

public static class GraphicsUtilities 
{
	public static float GetParticleAdditiveMatAlpha( Material mat )
	{
		return mat.GetColor( "_TintColor" ).a;
	}
	
	public static void SetParticleAdditiveMatAlpha( Material mat, float alpha )
	{
		Color c = mat.GetColor( "_TintColor" );
		c.a = alpha;
		mat.SetColor( "_TintColor", c );
	}
}
