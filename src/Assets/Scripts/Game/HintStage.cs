/*
 * Tells whether a stage number is a hint stage, using an integer list read once from the
 * RemoteSettings key "hint_stages" (a JSON array with a built-in default) and then cached.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HintStage {
    private static List<int> _hintStages = null;
    private static List<int> hintStages {
        get {
            if (_hintStages != null) return _hintStages;
            var json = RemoteSettings.GetString("hint_stages", "[8,16,24,32,40,48,56,64,72,80,88,96]");
            var data = Json.Deserialize(json) as List<object>;
            var stages = new List<int>();
            foreach(var item in data) {
                stages.Add(int.Parse(item.ToString()));
            }
            _hintStages = stages;
            return _hintStages;
        }
    }

    /// <summary>
    /// Exact match, e.g. with the default list 16 is a hint stage and 17 is not.
    /// </summary>
    public static bool IsHintStage(int stage) {
        return hintStages.Contains(stage);
    }
}
