/*
 * The start: builds what the scene held. The map and the UI root are placeholder prefabs, so the
 * children named here are made on first Find. Panels are left inactive and wake when opened.
 */
using System;
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class GameStart
{
    /// <summary>
    /// Unity calls this once after the first scene loads. Instantiate and AddComponent on an active
    /// object run its Awake at once, which is why the order of the steps below matters.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void BuildScene()
    {
        // Created before the map is instantiated, because MapRoot.Awake registers its GatherMoney
        // and UpdateTextMoney listeners on this monitor.
        CommonFlowEventMonitor._ins = new CommonFlowEventMonitor();

        GameObject cameraObj = new GameObject("Main Camera");
        cameraObj.AddComponent<Camera>();
        cameraObj.transform.position = new Vector3(0.23f, 1.75f, -10f);

        // Built before the map so that GameController._instance exists when the map root is handed
        // to it below; MapRoot.Start, which runs after this method returns, also uses its
        // scheduler.
        new GameObject("GameController").AddComponent<GameController>();

        GameObject sdk = new GameObject("SDKSupervisor");
        sdk.AddComponent<DBManager>();
        sdk.AddComponent<SDKSupervisorDemo>();

        // MapRoot.Awake runs during this Instantiate, while MapRoot.Start runs later, after the UI
        // root and PanelManager below exist.
        GameObject map = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Map"));
        map.name = "Map";
        MapRoot mapRoot = map.GetComponent<MapRoot>();
        // Gives the clip motion an ease-in-out curve from 0 to 1 over one unit of time.
        map.transform.Find("MotionClip").GetComponent<MotionClip>()._curves = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        GameController._instance._mapRoot = mapRoot;

        GameObject ui = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UIRoot"));
        ui.name = "UIRoot";
        // Added here, before MapRoot.Start can open the offline-cash UIGather through
        // PanelManager.instance.
        ui.AddComponent<PanelManager>();
        ui.AddComponent<UIMain>();
        ui.AddComponent<CanvasScaler>();
        ui.AddComponent<UICanvasAdptiveCom>();

        Transform mapScroll = ui.transform.Find("MapScroll");
        mapScroll.gameObject.AddComponent<ScrollRect>().content = (RectTransform)mapScroll.Find("Content");
        // The content starts where the camera does: DropCameraScroll maps content y 13761 to camera y 1.75.
        ((RectTransform)mapScroll.Find("Content")).anchoredPosition = new Vector2(0f, 13761f);
        mapScroll.gameObject.AddComponent<DropCameraScroll>();

        // Each panel child is named after its class. It is deactivated before its component is
        // added, so the panel's Awake waits until the panel is first opened.
        Type[] panels = { typeof(UIGather), typeof(UILuck), typeof(UILevelUpgrade), typeof(UIAchievements), typeof(UIDashboard), typeof(UIGuidedScore), typeof(GuidanceUIController) };
        foreach (Type panel in panels)
        {
            GameObject panelObj = ui.transform.Find(panel.Name).gameObject;
            panelObj.SetActive(false);
            panelObj.AddComponent(panel);
        }
        // Five needle angles, from 90 down to -90 in 45-degree steps.
        ui.transform.Find("UIDashboard").GetComponent<UIDashboard>().angleArrays = new float[] { 90f, 45f, 0f, -45f, -90f };

        Transform gather = ui.transform.Find("GatherAnimation");
        foreach (string name in new[] { "diamond_ani", "banknote_ani" })
        {
            Transform copy = gather.Find(name);
            // Each copy's AnimationManager drives the Animation on the same object.
            copy.GetComponent<AnimationManager>()._animation = copy.GetComponent<Animation>();
            for (int i = 1; i <= 12; i++)
            {
                copy.Find("coin (" + i + ")");
            }
        }
        gather.Find("diamond_ani/flash").GetComponent<ParticleSystem>();
        // The clips' events, as the prefabs held them: one per group of banknote copies, one for the gems.
        AnimationClip banknoteClip = new AnimationClip();
        // Banknote events fire at 0.2, 0.4, 0.6, 0.8 and 1.0 seconds and call
        // AnimationCoinCallBack1 to AnimationCoinCallBack5; the gem clip has a single event at 0.2
        // seconds.
        for (int i = 1; i <= 5; i++)
        {
            banknoteClip.AddEvent(new AnimationEvent { time = 0.2f * i, functionName = "AnimationCoinCallBack" + i });
        }
        gather.Find("banknote_ani").GetComponent<Animation>().AddClip(banknoteClip, "bankonte_ani");
        AnimationClip diamondClip = new AnimationClip();
        diamondClip.AddEvent(new AnimationEvent { time = 0.2f, functionName = "AnimationCallBack" });
        gather.Find("diamond_ani").GetComponent<Animation>().AddClip(diamondClip, "diamond_ani");
        gather.gameObject.AddComponent<GatherAnimationController>();

        foreach (string text in new[] { "UIMain/Money", "UIMain/Gem" })
        {
            Transform effect = ui.transform.Find(text + "/Effect");
            effect.Find("Particle").GetComponent<ParticleSystem>();
            // Money and Gem each get a SingleParticleSysCtrl on their Effect child.
            effect.gameObject.AddComponent<SingleParticleSysCtrl>();
        }
    }
}
