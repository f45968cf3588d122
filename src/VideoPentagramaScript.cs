/*
 * Shows a video activity played through UMP's UniversalMediaPlayer: loadData builds one tab per
 * track from game data and loads the first, and loadSong points the player at a track and its
 * still image. tooglePlay, revButton and the slider callbacks drive playback. A placeholder image
 * stands in for the video until playback has started, after which imgVideo is shown instead.
 * PestanyaVideoPentagramaScript tabs call back into loadSong and desselec. Closing shrinks the
 * panel with a tween and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;
using UMP;

public class VideoPentagramaScript : MonoBehaviour
{

	public Text tituloCancion;
	public Text subTitulo;

	public RawImage fondoImagen;
	public RawImage imgVideo;
	public RawImage placeholder;

	public Image batonPlay;
	public Image fondoTextura;
	public Image miniatura;
	public Image cartela;

	public GameObject audioTool;

	public GameObject pestanyaEfecto;
	public GameObject pestanyaPrefab;
	public GameObject btnRev;
	public Sprite btnPause, btnPlay, indicadorS2, cartelaS2;


	public UniversalMediaPlayer videoPlayer;
	public Slider posicionSlider;

	public GameObject btnPlayLinux;

	MovieTexture movie;
	public AudioSource audio;


	/// <summary>
	/// Set while the user holds the position slider, so time does not move the handle under the
	/// cursor.
	/// </summary>
	bool dragging;
	public void downCursor(){
		dragging = true;
	}

	/// <summary>
	/// Seeks to the released slider value and lets time update the slider again.
	/// </summary>
	public void slider(){
	videoPlayer.Position = posicionSlider.value;
		dragging = false;
	}
	
	public void time(){
		if (!dragging) {
			posicionSlider.value = videoPlayer.Position;	
		}
	}


	private List<PestanyaVideoPentagramaScript> pestanyas;
	private float tiempoMov=0.5f;

	void Start () {
		audioTool.SetActive(false);

		pestanyaEfecto.transform.localScale = new Vector3(0,0,0);
	}
	
	public IEnumerator loadData(IDictionary gameData){
		imgVideo.gameObject.SetActive(false);
		pestanyas = new List<PestanyaVideoPentagramaScript>();
		tituloCancion.text = (string)gameData["titulo"];
		subTitulo.text = (string)gameData["subTitulo"];
		string filePath = Application.persistentDataPath + "/"+GameState.Instance.ActiveUserAge +"_"+ GameState.Instance.ActiveUserLanguaje +"/"+ (string)gameData["fondo"];
		Texture2D tex = null;
		if (File.Exists(filePath)){
			byte[] fileData = File.ReadAllBytes(filePath);
			tex = new Texture2D(2, 2);
			tex.LoadImage(fileData); 
			
			
			fondoImagen.texture = tex;
			RectTransform rt = fondoImagen.GetComponent<RectTransform> ();
			rt.sizeDelta = new Vector2 (tex.width,tex.height);
		}
		foreach (string pista in ((IDictionary)gameData["pistas"]).Keys) {
			
			string url = (Application.persistentDataPath + "/"+GameState.Instance.ActiveUserAge +"_"+ GameState.Instance.ActiveUserLanguaje +"/"+  ((IDictionary)gameData["pistas"])[pista]);
			// Each track key is also looked up in "fondos" for its still image.
			string urlImg = Application.persistentDataPath + "/"+GameState.Instance.ActiveUserAge +"_"+ GameState.Instance.ActiveUserLanguaje +"/"+  ((IDictionary)gameData["fondos"])[pista];

			PestanyaVideoPentagramaScript item = Instantiate(pestanyaPrefab).GetComponent<PestanyaVideoPentagramaScript>();
			item.transform.SetParent(pestanyaPrefab.transform.parent, false);
			item.gameObject.SetActive (true);
			item.tituloPestanya.text = pista;
			item.urlVideo = url;
			item.urlImage = urlImg;
			pestanyas.Add (item);
		}


		// loadData needs at least one track; with exactly one, its tab is hidden and the track
		// loads directly, while with more the first tab is clicked so it is also highlighted.
		if(pestanyas.Count < 2 ){
				pestanyas[0].gameObject.SetActive(false);
				StartCoroutine(loadSong(pestanyas[0].urlVideo,pestanyas[0].urlImage));	
		}else{

			pestanyas[0].loadThisSong();	
		}
		iTween.ScaleTo(pestanyaEfecto,iTween.Hash("x",1f,"y",1f,"time",tiempoMov));
		yield return 0;
	}





	public void desselec(){
		foreach (PestanyaVideoPentagramaScript item in pestanyas) {
			item.desselect();
		}
	}

	/// <summary>
	/// Resets the view to the placeholder and play sprite before switching tracks; the yield gives
	/// the player a frame after Stop before the new path is set.
	/// </summary>
	public IEnumerator loadSong(string url,string urlImage){
		imgVideo.gameObject.SetActive(false);
		placeholder.gameObject.SetActive(true);
		batonPlay.sprite = btnPlay;
		// los videos se tienen que quedar en el sitio
		if (videoPlayer.IsPlaying)
		{
			videoPlayer.Stop();
		}
		yield return 0;

		audioTool.SetActive(false);
		// Every "ogv" in the path becomes "mp4", so "song.ogv" is opened as "song.mp4".
		videoPlayer.Path = url.Replace("ogv","mp4");
		// Load url and play with 0% volume to set imageRender
		// This is a fix for Windows
		videoPlayer.Volume = 0;

		videoPlayer.Play();
		yield return new WaitForSeconds(0.15f);
		videoPlayer.Pause();
		videoPlayer.Volume = 100;
		videoPlayer.Stop();
		loadImage(urlImage);
		// The controls stay hidden while the player primes and are shown again once the still
		// image is in place.
		audioTool.SetActive(true);
	}



	/// <summary>
	/// Pausing is immediate, while starting goes through playAsync to delay showing the video
	/// image.
	/// </summary>
	public void tooglePlay(){
		if (videoPlayer.IsPlaying)
		{
			videoPlayer.Pause();
			batonPlay.sprite = btnPlay;
		}
		else
		{
			StartCoroutine(playAsync());
		}
	}

	IEnumerator playAsync(){
		Debug.Log("Play");
		batonPlay.sprite = btnPause;
		videoPlayer.Play();
		// The placeholder stays up for 0.15 seconds after Play, so imgVideo only appears once the
		// player has had time to start.
		yield return new WaitForSeconds(0.15f);
		placeholder.gameObject.SetActive(false);
		imgVideo.gameObject.SetActive(true);
	}

	/// <summary>
	/// Rewinds to time zero and pauses rather than stops, returning to the placeholder view.
	/// </summary>
	public void revButton(){
		imgVideo.gameObject.SetActive(false);
		placeholder.gameObject.SetActive(true);
		batonPlay.sprite = btnPlay;
			videoPlayer.Time = 0;
			videoPlayer.Pause();

	}


	public void closeActivityLineat(){
		if (movie != null && movie.isPlaying) {
			audio.Stop();
			movie.Stop ();
		}
		StartCoroutine (closeActivity());

	}

	IEnumerator closeActivity(){
		iTween.ScaleTo(pestanyaEfecto,iTween.Hash("x",0f,"y",0f,"time",tiempoMov));
		// Waits the tween time plus 0.2 seconds so the shrink completes before destruction.
		yield return new WaitForSeconds (tiempoMov+0.2f);
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Loads a still into the placeholder at its native size and scales it, and the video image, to
	/// fit a 1972x900 box; a 1000x900 image gives ratios 1.972 and 1.0, so both are scaled by 1.0.
	/// A missing file leaves both unchanged.
	/// </summary>
	public void loadImage(string filePath){
			Texture2D tex = null;
			if (File.Exists(filePath)){
				byte[] fileData = File.ReadAllBytes(filePath);
				tex = new Texture2D(0, 0);
				tex.LoadImage(fileData); 
				
				placeholder.texture = tex;
				Vector2 yourSizeInPixels = new Vector2 (1972f,900f);
				Vector2 scaleFinal;
				if (yourSizeInPixels.x / placeholder.texture.width < yourSizeInPixels.y / placeholder.texture.height) {				
					scaleFinal = new Vector2 (yourSizeInPixels.x / placeholder.texture.width, yourSizeInPixels.x / placeholder.texture.width);			
					Debug.Log ("scaleFinal 1: "+scaleFinal.x+","+scaleFinal.x);
				}else{
					scaleFinal = new Vector2 (yourSizeInPixels.y /placeholder.texture.height, yourSizeInPixels.y / placeholder.texture.height);	
					Debug.Log ("scaleFinal 2: "+scaleFinal.y+","+scaleFinal.y);
				}
				RectTransform rt = placeholder.GetComponent<RectTransform> ();
				rt.sizeDelta = new Vector2 (placeholder.texture.width,placeholder.texture.height);	
				// Scaling through localScale rather than sizeDelta keeps the rect at the texture's
				// pixel size; the video image reuses the same factor on both axes.
				rt.localScale = new Vector3 (scaleFinal.x,scaleFinal.y,1f);
				RectTransform rt2 = imgVideo.GetComponent<RectTransform> ();
				rt2.sizeDelta = new Vector2 (placeholder.texture.width,placeholder.texture.height);	
				rt2.localScale = new Vector3 (scaleFinal.x,scaleFinal.x,1);
			}			
			
	}

	public void ClickBtnPlayLinux(){
		// Hands the current video file to the operating system as a file URL, with spaces escaped
		// as %20.
		Application.OpenURL("File://" + videoPlayer.Path.Replace(" ", "%20"));
	}
	}
