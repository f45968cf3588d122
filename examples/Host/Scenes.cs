// The host's part: what the scene files and prefabs would hold, built in code. Unset UI fields get a new
// child object of the field's type; art is blank placeholders. No game logic.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UMP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Prefabs go into Resources and scenes into SceneManager under the names the game loads them
    /// by; each scene entry is a builder that runs when that scene loads.
    /// </summary>
    public static void RegisterAll()
    {
        Resources.Register("Prefabs/Orquesta", Orquesta());
        Resources.Register("Prefabs/Videopentagrama", Videopentagrama());
        SceneManager.Register("AgeSelectorScene", AgeSelectorScene);
        SceneManager.Register("VersionesScene", () => Add<VersionesScript>("Versiones", null));
        SceneManager.Register("PrinvipalViewerScene", PrinvipalViewerScene);
        SceneManager.Register("ActividadesInteractivasScene", ActividadesInteractivasScene);
        SceneManager.Register("Arrastre", Arrastre);
        SceneManager.Register("SeleccionObjetivos", SeleccionObjetivos);
        // Scenes whose scripts the project does not have
        foreach (string name in new[] { "PentagramaScene", "LeyendaScene", "ImagenPentagramaScene", "ImagenScene", "Texto",
            "SeleccionOrdenadoTexto", "Memory", "Differences", "Paint", "Contar", "Ahorcado", "Crucigrama", "Laberinto",
            "SopaLetrasScene", "Libre", "Trazo", "PintarSeleccion" })
        {
            // Loading one of these names gives an empty scene instead of an error.
            SceneManager.Register(name, () => { });
        }
    }

    /// <summary>
    /// The parent is set before SetActive, and with false, so the new object keeps its own local
    /// position, rotation and scale rather than being adjusted to the parent's world values.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static List<T> Many<T>(string name, int count, Transform parent) where T : Component
    {
        // Names count from 1, so Many<RawImage>("Nivel", 6, t) gives Nivel1 to Nivel6.
        return Enumerable.Range(1, count).Select(i => Add<T>(name + i, parent)).ToList();
    }

    static Texture2D Blank(string name)
    {
        // Placeholder art: a 64 by 64 texture named after the field or list entry.
        return new Texture2D(64, 64) { name = name };
    }

    static List<Texture> Blanks(string name, int count)
    {
        return Enumerable.Range(1, count).Select(i => (Texture)Blank(name + i)).ToList();
    }

    // The unset public fields of c: objects and engine components become children named after the field
    // (under `under`, else under c), textures and sprites blank placeholders.
    public static T Fill<T>(T c, Transform under = null) where T : Component
    {
        // Runs over the public fields only; a field that is already set is left alone, so hand
        // wiring must come before Fill, and value-type fields are never null, so they are never
        // touched.
        foreach (FieldInfo f in c.GetType().GetFields())
        {
            Type t = f.FieldType;
            if (f.GetValue(c) != null) continue;
            if (t == typeof(GameObject)) f.SetValue(c, Obj(f.Name, under ?? c.transform));
            else if (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(GameObject).Assembly)
            {
                // Reached only for component types from the same assembly as GameObject; fields
                // typed with the game's own scripts stay null unless they are wired by hand.
                GameObject go = Obj(f.Name, under ?? c.transform);
                // A Button also gets an Image on the same object, so the button has a graphic
                // beside it.
                if (t == typeof(Button)) go.AddComponent<Image>();
                f.SetValue(c, go.AddComponent(t));
            }
            else if (t.IsAssignableFrom(typeof(Texture2D))) f.SetValue(c, Blank(f.Name));
            else if (t == typeof(Sprite)) f.SetValue(c, Sprite.Create(Blank(f.Name), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f)));
        }
        return c;
    }

    static void AgeSelectorScene()
    {
        AgeSelectorScript a = Add<AgeSelectorScript>("AgeSelector", null);
        Transform t = a.transform;
        // The login panel and its state panel both start inactive.
        a.userPanel = Obj("userPanel", t, false);
        a.tituloLogin = Add<Text>("tituloLogin", a.userPanel.transform);
        a.mail = Add<InputField>("mail", a.userPanel.transform);
        a.password = Add<InputField>("password", a.userPanel.transform);
        a.btnCancelar = Add<Text>("btnCancelar", a.userPanel.transform);
        a.userPanelState = Obj("userPanelState", t, false);
        a.textPanelState = Add<Text>("textPanelState", a.userPanelState.transform);
        a.spinnerPanelState = Obj("spinnerPanelState", a.userPanelState.transform);
        // Six of each: level images, demo objects and the entries of each texture list, named with
        // an index that starts at 1.
        a.imagenesBotones = Many<RawImage>("Nivel", 6, t);
        a.btnsDemo = Enumerable.Range(1, 6).Select(i => Obj("Demo" + i, t)).ToList();
        a.andantinoVal = Blanks("andantinoVal", 6);
        a.cescendoAnd = Blanks("crescendo", 6);
        a.andantinoEng = Blanks("andantinoEng", 6);

        // The download panel starts inactive and points back at the age selector through
        // forImages.
        panelDescargasScript p = Add<panelDescargasScript>("downloadPanel", t, false);
        Transform pt = p.transform;
        p.forImages = a;
        p.gameObjectLogin = Obj("gameObjectLogin", pt);
        p.descrpLogin = Add<Text>("descrpLogin", p.gameObjectLogin.transform);
        p.loginBtn = Add<Text>("loginBtn", p.gameObjectLogin.transform);
        p.gameObjectDemo = Obj("gameObjectDemo", pt);
        p.descrpDemo = Add<Text>("descrpDemo", p.gameObjectDemo.transform);
        p.demoBtn = Add<Text>("demoBtn", p.gameObjectDemo.transform);
        // demoBtnImg gets the Button added to the demoBtnImg object, which also carries an Image.
        p.demoBtnImg = Add<Image>("demoBtnImg", p.gameObjectDemo.transform).gameObject.AddComponent<Button>();
        p.panelDescargando = Obj("panelDescargando", pt);
        p.descarga = Obj("descarga", p.panelDescargando.transform);
        p.percentTxt = Add<Text>("percentTxt", p.panelDescargando.transform);
        p.panelNoIternet = Obj("panelNoIternet", pt);
        p.panelNoIternetTxt = Add<Text>("panelNoIternetTxt", p.panelNoIternet.transform);
        Fill(p);
        // downloadPanel is assigned before Fill(a), so Fill does not replace it with an empty
        // child; Fill(a) runs last and only supplies the fields that are still unset.
        a.downloadPanel = p.gameObject;
        Fill(a);
    }

    static void PrinvipalViewerScene()
    {
        // MainView and UpperBar are two root objects that point at each other.
        MainViewScript m = Add<MainViewScript>("MainView", null);
        UpperBarScript u = Add<UpperBarScript>("UpperBar", null);
        m.upperBar = u;
        u.parent = m;
        m.pagina = Add<RawImage>("pagina", m.transform);
        m.indice = Obj("indice", m.transform, false);
        m.parentLayout = Obj("miniaturas", m.transform);
        // The thumbnail template is an inactive, filled child of MainView.
        m.m_ThumbnailItemPrefab = Fill(Add<CancipnPaginasPlaceholderScript>("Actividad", m.transform, false)).gameObject;

        // Pestañas: P, unidades 1 a 10, AC, índice y actividades; en el inspector la P seleccionada y las demás moradas
        string[] labels = { "P", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "AC", "Indice", "Actividades" };
        Color morado = new Color(0.41960785f, 0.003921569f, 0.29411766f, 1);
        u.minis = new List<Image>();
        u.textos = new List<Text>();
        foreach (string label in labels)
        {
            Image tab = Add<Image>("Tab" + label, u.transform);
            tab.gameObject.AddComponent<Button>();
            tab.color = label == "P" ? Color.white : morado;
            u.minis.Add(tab);
            // Only the first twelve tabs, P through AC, get a Label text; the Indice and
            // Actividades tabs get an image button instead, which is why minis[12] and minis[13]
            // are used below.
            if (u.textos.Count < 12)
            {
                Text text = Add<Text>("Label", tab.transform);
                text.text = label;
                text.color = label == "P" ? new Color(0, 0, 0, 1) : new Color(1, 1, 1, 0.8f);
                u.textos.Add(text);
            }
        }
        u.indexBtn = Add<RawImage>("indexBtn", u.minis[12].transform);
        u.actividadesBtn = Add<RawImage>("actividadesBtn", u.minis[13].transform);
        u.flautaPestanya = Add<Image>("TabFlauta", u.transform).gameObject;
        u.flautaPestanya.GetComponent<Image>().color = morado;
        u.flautaPestanya.AddComponent<Button>();
        u.falutaBtn = Add<RawImage>("falutaBtn", u.flautaPestanya.transform);
        u.metronomoScreen = Obj("metronomoScreen", u.transform);
        // Zero scale hides the metronome screen while it stays active; Program.Show leaves it out
        // for the same reason.
        u.metronomoScreen.transform.localScale = Vector3.zero;
        // The fade controller is its own root object, and its fundido image starts inactive.
        u.fadeController = Add<PanelFade>("PanelFade", null);
        u.fadeController.panel = Add<Image>("fundido", u.fadeController.transform, false);
        Fill(u);
    }

    static void ActividadesInteractivasScene()
    {
        CancionesControllerScript c = Add<CancionesControllerScript>("Actividades", null);
        // The song row template is inactive, with an Image and three inactive stars, and it is
        // filled before it becomes m_ThumbnailItemPrefab.
        CancipnPlaceholderScript song = Add<CancipnPlaceholderScript>("Cancion", c.transform, false);
        song.gameObject.AddComponent<Image>();
        song.estrella1 = Obj("estrella1", song.transform, false);
        song.estrella2 = Obj("estrella2", song.transform, false);
        song.estrella3 = Obj("estrella3", song.transform, false);
        c.m_ThumbnailItemPrefab = Fill(song).gameObject;
        c.parentLayout = Obj("lista", c.transform);
        c.lastElement = Obj("final", c.transform, false);
        Fill(c);
    }

    static GameObject Orquesta()
    {
        OrquestaScript o = Add<OrquestaScript>("Orquesta", null);
        o.pestanyaEfecto = Obj("pestanyaEfecto", o.transform);
        // The tab template sits inactive under pestanyaEfecto/pestanyas and points back at its
        // Orquesta through parent.
        PestanyaOrquestaScript tab = Add<PestanyaOrquestaScript>("Pestanya", Obj("pestanyas", o.pestanyaEfecto.transform).transform, false);
        tab.parent = o;
        o.pestanyaPrefab = Fill(tab).gameObject;
        // Any fields still unset are created under pestanyaEfecto rather than under the Orquesta
        // root.
        Fill(o, o.pestanyaEfecto.transform);
        return o.gameObject;
    }

    static GameObject Videopentagrama()
    {
        VideoPentagramaScript v = Add<VideoPentagramaScript>("Videopentagrama", null);
        v.pestanyaEfecto = Obj("pestanyaEfecto", v.transform);
        PestanyaVideoPentagramaScript tab = Add<PestanyaVideoPentagramaScript>("Pestanya", Obj("pestanyas", v.pestanyaEfecto.transform).transform, false);
        tab.parent = v;
        v.pestanyaPrefab = Fill(tab).gameObject;
        tab.pestanyaImg.color = new Color(0.46666667f, 0.46666667f, 0.46666667f, 1f);
        v.videoPlayer = Add<UniversalMediaPlayer>("videoPlayer", v.transform);
        // The player is told to report position changes to the Videopentagrama object, through its
        // method named time.
        v.videoPlayer.PositionChangedTarget = v.gameObject;
        v.videoPlayer.PositionChangedMethod = "time";
        // As in Orquesta, the remaining fields are created under pestanyaEfecto.
        Fill(v, v.pestanyaEfecto.transform);
        return v.gameObject;
    }
}
