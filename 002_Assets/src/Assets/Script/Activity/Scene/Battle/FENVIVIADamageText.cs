/*
 * Builds a floating point-change readout as child sprites of a parent: a sign sprite, a stat label
 * sprite and one sprite per digit, all taken from one battle UI atlas in a color picked by the
 * value's sign. Create sets the shared color state first, because GetStringSprite builds every
 * sprite name from it. It then lays the sign and digits left to right by sprite widths, shifts the
 * row left by half its end x, and drops it below the attach point.
 */
using UnityEngine;
using System.Collections.Generic;


public class FENVIVIADamageText
{
	/// <summary>
	/// Start positions of the row for each stat type; any type other than ap or dp falls back to
	/// HP_POS.
	/// </summary>
	private readonly Vector3 HP_POS = new Vector3( 0, 0, -15.0f );
	private readonly Vector3 AP_POS = new Vector3( 50, -50, -15.0f );
	private readonly Vector3 DP_POS = new Vector3( 100, -100, -15.0f );
	
	private enum COLOR_TYPE
	{
		white,
		red,
		green
	}
	
	/// <summary>
	/// Set by Create before any sprite is made; GetStringSprite prefixes every sprite name with it,
	/// so red and a minus give red_minus.
	/// </summary>
	private COLOR_TYPE color_type_now;
	
	private float m_z = -15.0f;

    public FENVIVIADamageText()
    {

    }
	public void Create( ref GameObject go_parent, string point_type, int point_value )
	{
		GameObject go_text			= null;
		GameObject go_text_plus		= null;
		
	    List<GameObject> go_text_num = new List<GameObject>();
	    		
		// Positive values are green with a plus sign, negative ones red with a minus; zero is
		// white and still uses the minus sprite.
		if( point_value > 0 )
		{
			this.color_type_now = COLOR_TYPE.green;
			go_text_plus = this.CreateNumberObject( go_parent, "+" );
		}
		else if( point_value < 0 )
		{
			this.color_type_now = COLOR_TYPE.red;
			go_text_plus = this.CreateNumberObject( go_parent, "-" );
		}
		else
		{
			this.color_type_now = COLOR_TYPE.white;
			go_text_plus = this.CreateNumberObject( go_parent, "-" );
		}
		
	    Vector3 attach_point = new Vector3();
		attach_point.z = m_z;
		
		if( point_type.Equals("ap") )
		{
			attach_point = AP_POS;
		}
		else if( point_type.Equals("dp") )
		{
			attach_point = DP_POS;
		}
		else
		{
			attach_point = HP_POS;
		}
		
		// The stat label uses point_type itself as its sprite key, so hp, ap and dp get their own
		// sprites and any other string becomes a number_ sprite name.
		go_text = this.CreateNumberObject( go_parent, point_type );
		
		string val_text = point_value.ToString();
		
		for( int index = 0; index < val_text.Length; index++ )
		{
			// The minus of a negative value is skipped because the sign sprite already shows it,
			// so -35 yields digit sprites 3 and 5 only.
			if( val_text[index].ToString().CompareTo( ("-") ) != 0 )
			{
				go_text_num.Add( this.CreateNumberObject( go_parent, val_text[index].ToString() ) );
			}
		}
		
		Vector3 object_scale = go_text.transform.localScale;
		
		Vector3 tmp_pos = go_text.transform.localPosition;
		// The label is raised by half its own height plus the row's y offset.
		tmp_pos.y += object_scale.y / 2 + attach_point.y;
		tmp_pos.z = m_z;
		
		go_text.transform.localPosition = tmp_pos;
		
		go_text_plus.transform.localPosition = attach_point;

		// the Base Line of Scale is plus.
		float max_value = go_text_plus.transform.localScale.y;
		GameObject go_tmp = go_text_plus;
		
		if( go_text_num.Count > 0 )
		{
			foreach( GameObject go_number in go_text_num )
			{
				// Each digit steps right by the center distance from the previous sprite, starting
				// from the sign.
				attach_point.x += this._GetNextPos( go_tmp, go_number );
				go_number.transform.localPosition = attach_point;
				
				go_tmp = go_number;
				
				if( max_value < go_number.transform.localScale.y )
				{
					max_value = go_number.transform.localScale.y;
				}
			}
		}
		
		// For HP with a 20-wide sign and two 30-wide digits, x ends at 0+25+30=55, so every sprite
		// moves left by 27.5.
		float calc_x = attach_point.x * 0.5f;
		
		// A tallest height of 40 gives 40/2+20=40, so the sign and digits drop by 40.
		max_value = max_value / 2.0f;	// I wanna to cut the half.
        max_value += 20.0f;

		attach_point = go_text_plus.transform.localPosition;
		attach_point.x -= calc_x;
		attach_point.y -= max_value;
		go_text_plus.transform.localPosition = attach_point;
		
		if( go_text_num.Count > 0 )
		{
			foreach( GameObject go_number in go_text_num )
			{
				attach_point = go_number.transform.localPosition;
				attach_point.x -= calc_x;
				attach_point.y -= max_value;
				go_number.transform.localPosition = attach_point;
			}
		}
	}
	
	/// <summary>
	/// Center-to-center distance of two neighbours placed edge to edge: half of each width, summed.
	/// </summary>
	private float _GetNextPos( GameObject go_left, GameObject go_right )
	{
		return this._GetSpriteLocaleSize( go_left ).x * 0.5f + this._GetSpriteLocaleSize( go_right ).x * 0.5f;
	}

    /// <summary>
    /// Size in parent space: the UISprite's relative size times the object's local scale, which
    /// MakePixelPerfect set; the object must carry a UISprite.
    /// </summary>
    private Vector2 _GetSpriteLocaleSize(GameObject go_comp)
    {
        Vector2 vec_size = go_comp.GetComponent<UISprite>().relativeSize;
        vec_size.x *= go_comp.transform.localScale.x;
        vec_size.y *= go_comp.transform.localScale.y;

        return vec_size;
    }
	
	/// <summary>
	/// Makes an empty child under the parent, gives it the sprite chosen by the current color and
	/// the string, and sizes it to the sprite's pixels.
	/// </summary>
	private GameObject CreateNumberObject( GameObject go_parent , string str_val )
	{
		GameObject go = new GameObject();
		
		go_parent.AddChild( go );

        UISprite uiSpriteTmp = go.AddComponent<UISprite>();
		
        AppTools.ChangeUISpriteAtlas(uiSpriteTmp, "Gstar/UI/ui_battle_1", GetStringSprite(str_val));

        uiSpriteTmp.MakePixelPerfect();
		
		go.name = "spr_number_" + str_val;
		
		return go;
	}
	
	/// <summary>
	/// Maps a token to an atlas sprite name; a 7 in green gives green_number_7.
	/// </summary>
	private string GetStringSprite( string str_val )
	{
		string str_ret		= color_type_now.ToString() + "_";
		
		if( str_val.CompareTo( "ap" ) == 0 )
		{
			str_ret += "ap";
		}
		else if( str_val.CompareTo( "hp" ) == 0 )
		{
			str_ret += "hp";
		}
		else if( str_val.CompareTo( "dp" ) == 0 )
		{
			str_ret += "dp";
		}
		else if( str_val.CompareTo( "+" ) == 0 )
		{
			str_ret += "plus";
		}
		else if( str_val.CompareTo( "-" ) == 0 )
		{
			str_ret += "minus";
		}
		else
		{
			str_ret += "number_" + str_val;
		}
		
		return str_ret;
	}
}
