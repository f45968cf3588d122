/*
 * A video tab that hands its video and image paths to the parent VideoPentagramaScript and
 * highlights itself after the parent greys all tabs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PestanyaVideoPentagramaScript : MonoBehaviour
{

	public Text tituloPestanya;
	public Image pestanyaImg;
	public string urlVideo;
	public string urlImage;
	public VideoPentagramaScript parent;



	public void loadThisSong(){

		StartCoroutine(parent.loadSong(urlVideo,urlImage));
		parent.desselec();
		pestanyaImg.color = new Color(1,1,1,1);
	}
	

	public void desselect(){
		pestanyaImg.color = new Color(0.46666667f,0.46666667f,0.46666667f,1f);
	}

}
