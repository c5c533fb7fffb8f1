/*
 * Holds free-gacha display data; PathButtonTopImg puts the button-top folder in front of the image
 * name, or gives null when the name is empty.
 */
using UnityEngine;

public class FreeGachaInfo {

	public string PathButtonTopImg {
		get {
			return !string.IsNullOrEmpty( this.buttonTopImg ) ? "TexturesDL/Gacha/ButtonTop/" + this.buttonTopImg : null;
		}
	}

	public string endDesc;
	public string linkUrl;
	public string buttonTopImg;
}
