/*
 * Converts colours between Unity Color RGB and HSV with hue in degrees; the two static methods
 * mirror each other, so pure orange round-trips as hue 30.
 */
using UnityEngine;

public class HSVConverter
{
	//HS
	public static void HSVToRGB( float hue, float saturation, float value, out Color rgb )
	{
		rgb = new Color();
	
	    // if saturation is zero than it is gray
	    if ( saturation == 0.0f )
	    {
	        rgb.r = rgb.g = rgb.b = value;
	        return;
	    }
	
	    // Splits the hue wheel into six 60 degree sectors, 360 degrees being 0 again. For example,
	    // 90 degrees gives sector 1 with fraction 0.5.
	    hue = ( hue % 360.0f ) / 60.0f;
	
	    // Example: hue 30 gives sector 0 and fraction 0.5; with saturation and value 1, p is 0 and
	    // t is 0.5, so the result is (1, 0.5, 0).
	    int hueIndex = (int) Mathf.Floor( hue );
	    float fractionalHue = hue - hueIndex;
	
	    float p = value * ( 1.0f - saturation );
	    float q = value * ( 1.0f - saturation * fractionalHue );
	    float t = value * ( 1.0f - saturation * ( 1.0f - fractionalHue ) );
	
	    switch ( hueIndex )
	    {
	        // ( 1, t, p )
	        case 0:
	            	rgb.r = value;
		            rgb.g = t;
		            rgb.b = p;
	            break;
	
	        // ( q, 1, p )
	        case 1:
	            	rgb.r = q;
		            rgb.g = value;
		            rgb.b = p;
	            break;
	
	        // ( p, 1, t )
	        case 2:
	            	rgb.r = p;
		            rgb.g = value;
		            rgb.b = t;
	            break;
	
	        // ( p, q, 1 )
	        case 3:
	            	rgb.r = p;
		            rgb.g = q;
		            rgb.b = value;
	            break;
	
	        // ( t, p, 1 )
	        case 4:
	            	rgb.r = t;
		            rgb.g = p;
		            rgb.b = value;
	            break;
	
	        // ( 1, p, q )
	        case 5:
	        // Sector 5 and any other index share this branch.
	        default:
	            	rgb.r = value;
		            rgb.g = p;
		            rgb.b = q;
	            break;
	    }
	}
	
	public static void RGBToHSV( Color rgb, out float hue, out float saturation, out float value )
	{
		float min = Mathf.Min(rgb.r, rgb.g, rgb.b);
		float max = Mathf.Max(rgb.r, rgb.g, rgb.b);
		
		value = max;
		float delta = max - min;
		
		if(max != 0)
			saturation = delta / max;
		else
		{
			saturation = 0;
			// Black has no hue, so -1 is returned as a marker.
			hue = -1;
			return;
		}
		
		if(rgb.r == max)
		{
			// Example: (1, 0.5, 0) has max 1 and delta 1, so hue is 0.5 here, 30 degrees after
			// scaling, with saturation 1 and value 1.
			hue = (rgb.g - rgb.b) / delta;
		}
		else if(rgb.g == max)
		{
			hue = 2 + (rgb.b - rgb.r) / delta;
		}
		else
		{
			hue = 4 + (rgb.r - rgb.g) / delta;
		}
		
		hue = hue * 60; //degrees;
		// Red-max colours with blue above green come out negative; e.g. (1, 0, 0.5) gives -30,
		// stored as 330.
		if(hue < 0)
			hue = hue + 360;
	}
	
}
