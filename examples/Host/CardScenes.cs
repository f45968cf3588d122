// The card viewers' scenes (Arrastre, SeleccionObjetivos) as their scene files would hold them: the
// "Viewer" object with its script and what its inspector fields point at. The page elements are not
// here: the viewer builds them from card.json.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Arrastre()
    {
        SeleccionArrastreScript viewer = Add<SeleccionArrastreScript>("Viewer", null);
        viewer.sprBackground = CardBackground().GetComponent<tk2dSprite>();
        CardViewer(viewer);
    }

    public static void SeleccionObjetivos()
    {
        SeleccionObjetivosScript viewer = Add<SeleccionObjetivosScript>("Viewer", null);
        viewer.sprBackground = CardBackground();
        CardViewer(viewer);
        viewer.objetivosCounter = viewer.counterPrefab;
    }

    // The card's background: a sprite whose renderer the viewer turns on
    static GameObject CardBackground()
    {
        GameObject background = Obj("Background", null);
        background.AddComponent<tk2dSprite>();
        background.AddComponent<MeshRenderer>().enabled = false;
        return background;
    }

    // What ViewerController's fields point at: the found/total counter, the info box (its button calls
    // Viewer clickInfoBoxNew), the success splash with three stars (its back button calls Viewer
    // clickBackSplash) and the four audio sources.
    static void CardViewer(ViewerController viewer)
    {
        Transform canvas = Obj("Canvas", null).transform;
        viewer.controller = viewer.gameObject;

        ObjetivosCounterScript counter = Add<ObjetivosCounterScript>("ObjetivosCounter", canvas);
        counter.txtCounter = counter.gameObject.AddComponent<Text>();
        viewer.counterPrefab = counter.gameObject;

        viewer.infoBox = Obj("InfoBox", canvas, false);
        viewer.txtInfoBox = Add<Text>("txtInfoBox", viewer.infoBox.transform);
        Add<Button>("btnInfoBox", viewer.infoBox.transform).gameObject.AddComponent<Image>();

        viewer.successSplash = Obj("SuccessSplash", canvas, false);
        for (int i = 1; i <= 3; i++)
        {
            viewer.splashStars.Add(Add<Image>("Star" + i, viewer.successSplash.transform).gameObject);
        }
        Add<Button>("btnBackSplash", viewer.successSplash.transform).gameObject.AddComponent<Image>();

        viewer.audioSourceSuccess = Sound("success", viewer.transform);
        viewer.audioSourceFail = Sound("fail", viewer.transform);
        viewer.audioSourceBounce = Sound("bounce", viewer.transform);
        viewer.audioSourceMulti = Add<AudioSource>("audioSourceMulti", viewer.transform);
    }

    // A source with its effect: a silent placeholder clip of one second
    static AudioSource Sound(string name, Transform parent)
    {
        AudioSource source = Add<AudioSource>("audioSource_" + name, parent);
        source.clip = AudioClip.Create(name, 8000, 1, 8000, false);
        return source;
    }
}
