/*
 * Pop-up that shows the details of a single battleship part. OnShow looks the part up by id in
 * M_Battleship, fills in the name, writes attack, defense, hp and power each with a leading plus
 * sign, then loads the icon sprite asynchronously before setting the description. The close button
 * closes this window by its key.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Load;
using RENRINO.Unity.Project.UI;
using RENRINO.Unity.Project.UI.View;

[RegisterWindow((int)EnumWindowKey.eWinBuildPartDetail, "Prefabs/Windows/WinBuildPartDetail", (uint)EnumWindowLayerKey.ePop, EnumWindowGroup.Alphable, EnumWindowCreateMode.Singleton)]
public class WinBuildPartDetail : WindowView<RENRINO.Unity.AutoGenerate.WinBuildPartDetailBehaviour>
{
    private M_Battleship M_Battleship { get; set; }
    private C_Battleship C_Battleship { get; set; }

    protected override Promise OnLoad()
    {
        M_Battleship = MVC.GetModel<M_Battleship>();
        C_Battleship = MVC.GetControl<C_Battleship>();

        // There is nothing to load here, so the promise resolves at once.
        return Promise.Resolve();
    }

    protected override void OnRegisterEvent()
    {
        Behavior.Button_Close.onClick.AddListener(OnClickCloseHandler);
    }

    protected override void OnUnregisterEvent()
    {
        Behavior.Button_Close.onClick.RemoveAllListeners();
    }

    protected override async void OnShow(object data)
    {
        // The show data must be a boxed int part id; any other type throws on this cast.
        var partId = (int)data;
        var battleshipPart = M_Battleship.FindBattleshipPart(partId);
        Behavior.Text_Name.text = battleshipPart.Building.name;
        Behavior.Text_Attack.text = $"+{battleshipPart.Building.att}";
        Behavior.Text_Defense.text = $"+{battleshipPart.Building.def}";
        Behavior.Text_Hp.text = $"+{battleshipPart.Building.hp}";
        Behavior.Text_Power.text = $"+{battleshipPart.Building.power}";
        var image = Behavior.Image_Icon;
        // OnShow is async void, so the window is already showing when this await starts; the icon
        // and Text_Des are filled in only after the sprite load completes.
        var sprite = await FrameWork.LoadMgr.Load<UnityEngine.Sprite>(battleshipPart.Building.icon).GetAwaiter();
        image.sprite = sprite;
        image = null;
        Behavior.Text_Des.text = battleshipPart.Building.desc;
    }

    private void OnClickCloseHandler()
    {
        FrameWork.UIMgr.Close((int)EnumWindowKey.eWinBuildPartDetail);
    }
}
