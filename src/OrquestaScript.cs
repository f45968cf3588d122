/*
 * Builds an orchestra panel from a game-data dictionary: it sets titles and a background, creates
 * one tab per instrument track from a template, and grows the panel in with a tween. Each
 * PestanyaOrquestaScript tab loads its own audio clip and, while its clip plays, writes the
 * position back into timeLine and the slider. This class reads that position when it resumes or
 * rewinds playback. Selected tabs play together and are started and paused through tooglePlay.
 * When the data has a "fondos" map, Update swaps the background image as the playing time crosses
 * each key in that map. loadData must run before Update, desselec or the playback methods use the
 * tab list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System.IO;



public class OrquestaScript : MonoBehaviour
{
	public Text tituloCancion;
	public Text subTitulo;
	public Text totes;

	public RawImage fondoImagen;

	public Image batonPlay;
	public GameObject audioTool;

	public GameObject pestanyaEfecto;
	public GameObject pestanyaPrefab;
	public Sprite btnPause, btnPlay;

	/// <summary>
	/// Shared playback position in seconds; tab Update methods overwrite it while their clip plays,
	/// and tooglePlay seeks selected clips to it before playing.
	/// </summary>
	public float timeLine;
	private float tiempoMov=0.5f;
	/// <summary>
	/// Maps a time mark in seconds, kept as a string key, to the full path of the background to
	/// show from that mark on.
	/// </summary>
	private Dictionary<string,string> imagenes;
	private string preKey="0";
	private List<PestanyaOrquestaScript> pestanyas;

	public bool playing;

	public Slider slider;

	void Start () {
		// Starting at zero scale lets the tween at the end of loadData grow the panel to full
		// size.
		audioTool.SetActive(false);
		pestanyaEfecto.transform.localScale = new Vector3(0,0,0);
	}
	
	public IEnumerator loadData(IDictionary gameData){
		pestanyas = new List<PestanyaOrquestaScript>();
		tituloCancion.text = (string)gameData["titulo"];
		subTitulo.text = (string)gameData["subTitulo"];
		totes.text = (string)gameData["totes"];


		// Assets live in a folder named by the active user's age and language under
		// persistentDataPath.
		string filePath = Application.persistentDataPath + "/"+GameState.Instance.ActiveUserAge +"_"+ GameState.Instance.ActiveUserLanguaje +"/"+ (string)gameData["fondo"];
		Texture2D tex = null;
		if (File.Exists(filePath)){
			byte[] fileData = File.ReadAllBytes(filePath);
			tex = new Texture2D(2, 2);
			tex.LoadImage(fileData); 


			fondoImagen.texture = tex;
			Vector2 yourSizeInPixels = new Vector2 (1920f,880f);
			
			Vector2 scaleFinal;
			// Fits the texture inside a 1920x880 box, keeping its aspect ratio by using the
			// smaller of the two axis ratios; a 1000x500 image gives 1.92 and 1.76, so 1.76 is
			// used and the image becomes 1760x880.
			if (yourSizeInPixels.x / tex.width < yourSizeInPixels.y / tex.height) {				
				scaleFinal = new Vector2 (yourSizeInPixels.x / tex.width, yourSizeInPixels.x / tex.width);			
			} else{
				scaleFinal = new Vector2 (yourSizeInPixels.y / tex.height, yourSizeInPixels.y / tex.height);			
			}
			RectTransform rt = fondoImagen.GetComponent<RectTransform> ();
			rt.sizeDelta = new Vector2 (tex.width*scaleFinal.x,tex.height*scaleFinal.y);
		}


		imagenes = new Dictionary<string, string>();


		if(gameData.Contains("fondos")){
		foreach (string pista in ((IDictionary)gameData["fondos"]).Keys) {
			string urlfondos = Application.persistentDataPath + "/"+GameState.Instance.ActiveUserAge +"_"+ GameState.Instance.ActiveUserLanguaje +"/"+ ((IDictionary)gameData["fondos"])[pista];
			imagenes.Add(pista,urlfondos);
		}
		// A sentinel key far beyond any track length gives the last real mark an upper bound in
		// Update; its value is never loaded because Update only loads the lower key of each pair.
		if(imagenes.Count>0){
		imagenes.Add ("999999", "urlfondos");
		}

		// A "fondos" map is expected to hold a "0" key, the image for the start of playback; the
		// indexer throws if it is missing.
		if (System.IO.File.Exists (imagenes["0"].ToString())) {
			Texture2D tex2 = null;
			byte[] fileData2 = System.IO.File.ReadAllBytes(imagenes["0"]);
			tex2 = new Texture2D(2, 2);
			tex2.LoadImage(fileData2); 

		fondoImagen.texture = tex2;
		// The texture name records which key is on screen, so Update can skip reloading the same
		// image every frame.
		fondoImagen.texture.name ="0";

			Vector2 yourSizeInPixels = new Vector2 (1936f,856f);
			
			Vector2 scaleFinal;
			if (yourSizeInPixels.x /tex2.width < yourSizeInPixels.y / tex2.height) {				
				scaleFinal = new Vector2 (yourSizeInPixels.x / tex2.width, yourSizeInPixels.x / tex2.width);			
			} else{
				scaleFinal = new Vector2 (yourSizeInPixels.y /tex2.height, yourSizeInPixels.y / tex2.height);			
			}
			RectTransform rt = fondoImagen.GetComponent<RectTransform> ();
			rt.sizeDelta = new Vector2 (tex2.width*scaleFinal.x,tex2.height*scaleFinal.y);
		}

		}

		foreach (string pista in ((IDictionary)gameData["pistas"]).Keys) {
			
			// Spaces are escaped because the path is used as a file URL for the tab's download.
			string url = ("file://" +Application.persistentDataPath + "/"+GameState.Instance.ActiveUserAge +"_"+ GameState.Instance.ActiveUserLanguaje +"/"+  ((IDictionary)gameData["pistas"])[pista]).Replace(" ", "%20");
			// A missing name concatenates to an empty string rather than failing.
			string nameInstrumento = string.Empty + ((IDictionary)gameData["nombres"])[pista];

			PestanyaOrquestaScript item = Instantiate(pestanyaPrefab).GetComponent<PestanyaOrquestaScript>();
			// Passing false keeps the template's local layout instead of preserving world
			// position, so clones sit beside the template in the same container.
			item.transform.SetParent(pestanyaPrefab.transform.parent, false);
			item.gameObject.SetActive (true);
			item.tituloPestanya.text = pista;
			item.urlVideo = url;
			// Each tab loads its icon and audio clip in its own coroutine, so clips may still be
			// arriving after loadData finishes.
			StartCoroutine(item.updateImage(pista,nameInstrumento));
			pestanyas.Add(item);
		}
		iTween.ScaleTo(pestanyaEfecto,iTween.Hash("x",1f,"y",1f,"time",tiempoMov));
		yield return 0;
	}

	public void desselec(){
		foreach (PestanyaOrquestaScript item in pestanyas) {
			item.desselect();
		}
	}


	/// <summary>
	/// Only selected tabs are paused or started; playing flips at the end, so it reflects the new
	/// state for later loadThisSong checks.
	/// </summary>
	public void tooglePlay(){
		if (playing) {
			Debug.Log("Vamos a parar reproduciendo");

			foreach (PestanyaOrquestaScript pestanya in pestanyas) {
				if (pestanya.selected) {
					pestanya.audioSrc.Pause();
				}
			}
			batonPlay.sprite = btnPlay;
		} else {
			Debug.Log("Estamos reproduciendo");
			foreach (PestanyaOrquestaScript pestanya in pestanyas) {
				if (pestanya.selected) {
					// Seeking to timeLine first keeps all selected clips in step and resumes from
					// where the last playing clip stopped.
					pestanya.audioSrc.time = timeLine;
					pestanya.audioSrc.Play();
				}
			}					
		batonPlay.sprite = btnPause;
		}

		playing = !playing;
	}


	/// <summary>
	/// Rewinds to the start: stops selected clips, clears timeLine and the slider, and shows the
	/// play sprite.
	/// </summary>
	public void revButton(){
		playing = false;
		batonPlay.sprite = btnPlay;
		timeLine = 0;
		foreach (PestanyaOrquestaScript pestanya in pestanyas) {
			if (pestanya.selected) {
				pestanya.audioSrc.Stop();
			}
		}
		slider.value = 0;
	}

	/// <summary>
	/// Stops selected clips before the closing animation so no audio outlives the panel.
	/// </summary>
	public void closeActivityLineat(){
		foreach (PestanyaOrquestaScript pestanya in pestanyas) {
			if (pestanya.selected) {
				pestanya.audioSrc.Stop();
			}
		}
		StartCoroutine (closeActivity());

	}

	IEnumerator closeActivity(){
		iTween.ScaleTo(pestanyaEfecto,iTween.Hash("x",0f,"y",0f,"time",tiempoMov));
		// Waits the tween duration plus 0.2 seconds so the shrink finishes before the object is
		// destroyed.
		yield return new WaitForSeconds (tiempoMov+0.2f);
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Shows the audio controls while any tab is selected and syncs the background to each selected
	/// clip's time.
	/// </summary>
	void Update () {
		bool anySelected = false;
		foreach (PestanyaOrquestaScript pestanya in pestanyas) {
			if (pestanya.selected) {
				audioTool.SetActive(true);
				anySelected = true;

				// Compares each pair of consecutive keys in the dictionary's enumeration order;
				// with keys "0", "12.5", "30" and the sentinel, a time of 20 falls between "12.5"
				// and "30" and loads the "12.5" image. Keys are parsed with the invariant culture,
				// so decimals use a dot. With no images the count minus one is negative and the
				// loop is skipped.
				for(int i =0; i<imagenes.Keys.Count-1; i++){
					float nextKeyTime = float.Parse(imagenes.Keys.ToList()[i+1], System.Globalization.CultureInfo.InvariantCulture);
					if(float.Parse(imagenes.Keys.ToList()[i], System.Globalization.CultureInfo.InvariantCulture)<=pestanya.audioSrc.time && 
						pestanya.audioSrc.time <= nextKeyTime){
						Debug.Log("Carga la imagen " + imagenes.Keys.ToList()[i] + ", time: " +pestanya.audioSrc.time );
						if(!fondoImagen.texture.name.Equals (imagenes.Keys.ToList()[i])){
							loadNewImage(imagenes.Keys.ToList()[i]);
						}
					}

				}

			
			}

		}

		if (!anySelected) {
			audioTool.SetActive(false);
		}
	}



	/// <summary>
	/// Clears each tab's flag before calling loadThisSong, which then takes its not-selected branch
	/// and flips the flag, leaving every track tab selected and playing if playback is on.
	/// </summary>
	public void selectAll(){
		foreach (PestanyaOrquestaScript item in pestanyas) {
			item.selected=false;
			item.loadThisSong ();
		}
	}
	/// <summary>
	/// Setting the flag first makes loadThisSong take its deselect branch; then each clip is
	/// stopped and playback state, timeLine, slider and controls are reset.
	/// </summary>
	public void desSelectAll(){
		foreach (PestanyaOrquestaScript item in pestanyas) {
			item.selected=true;
			item.loadThisSong ();
			item.audioSrc.Stop();
		}
		playing = false;
		timeLine = 0;
		batonPlay.sprite = btnPlay;
		audioTool.SetActive(false);
		slider.value = 0;
	}


	public void deseleccItem(){
		Debug.Log("deseleccItem");
		// Acts on the template tab's component, greying it with the same colour the tabs'
		// desselect uses and clearing its flag.
		pestanyaPrefab.gameObject.GetComponent<PestanyaOrquestaScript> ().pestanyaImg.color = new Color(0.46666667f,0.46666667f,0.46666667f,1f);
		pestanyaPrefab.gameObject.GetComponent<PestanyaOrquestaScript> ().selected = false;
	}


	/// <summary>
	/// Same fit as loadData's second image, into a 1936x856 box; a missing file leaves the current
	/// background and its name unchanged, so Update tries again next frame.
	/// </summary>
	private void loadNewImage(string key){

		if (System.IO.File.Exists (imagenes[key].ToString())) {
			Texture2D tex = null;
			byte[] fileData = System.IO.File.ReadAllBytes(imagenes[key]);
			tex = new Texture2D(2, 2);
			tex.LoadImage(fileData); 


			fondoImagen.texture = tex;
			fondoImagen.texture.name = key;
			Vector2 yourSizeInPixels = new Vector2 (1936f,856f);
			
			Vector2 scaleFinal;
			if (yourSizeInPixels.x / tex.width < yourSizeInPixels.y / tex.height) {				
				scaleFinal = new Vector2 (yourSizeInPixels.x / tex.width, yourSizeInPixels.x / tex.width);			
			} else{
				scaleFinal = new Vector2 (yourSizeInPixels.y /tex.height, yourSizeInPixels.y / tex.height);			
			}
			RectTransform rt = fondoImagen.GetComponent<RectTransform> ();
			rt.sizeDelta = new Vector2 (tex.width*scaleFinal.x,tex.height*scaleFinal.y);
		}
		
	}

}
