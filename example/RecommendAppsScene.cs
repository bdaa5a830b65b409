// The "RecommendApps" scene, loaded additively over Index: the list of the server's apps and a close button; and the app row prefab.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void RecommendApps()
    {
        GameObject row = null;
        Host.RegisterPrefab("RecommendAppRow", () => row = RecommendAppRow());

        var canvas = Ui.Node("RecommendAppsCanvas");
        Ui.Add<SetMainCamera>(canvas, "canvas", Ui.Add<Canvas>(canvas));
        var controller = Ui.Add<RecommendAppsController>(canvas);
        Ui.Label(canvas, "Title", "Recommended Apps");
        var content = Ui.Node("Content", Ui.Add<ScrollRect>(Ui.Node("ScrollView", canvas)).gameObject);
        var loading = Ui.Node("Loading", canvas);
        Ui.Add<Indicator>(Ui.Picture(loading, "Indicator", "indicator").gameObject);
        Ui.Button(canvas, "Close", controller.Close, "Close");
        Ui.Add<RecommendApp.RecommendAppList>(canvas, "recommendAppRowPrefab", row, "scrollViewContent", content,
            "loading", loading, "excludeAppId", "com.taldanor.roll");
    }

    static GameObject RecommendAppRow()
    {
        var row = Ui.Node("RecommendAppRow");
        Ui.Add<Image>(row);
        var button = Ui.Add<Button>(row);
        Ui.Add<ButtonSound>(row);
        Ui.Add<RecommendApp.RecommendAppRow>(row, "button", button, "titleText", Ui.Label(row, "Title"),
            "subTitleText", Ui.Label(row, "SubTitle"), "iconImage", Ui.Picture(row, "Icon"));
        return row;
    }
}
