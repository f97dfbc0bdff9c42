/*
 * Loads tutorial definitions from the server and spreads them into shared static tables.
 * addTutorial clears BundleManager.descriptionHints and posts through ServerEngine.ForcePostData,
 * and the callback walks results by mode and stage. Mode 0 only appends tutorial descriptions as
 * hints. Mode 1 builds per-stage step info in CommonConfig.TUTORIAL_STAGE_INFO and the items each
 * stage unlocks in CommonConfig.UNLOCK_ITEM_LIST and TUTORIAL_STAGE_ITEM.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class TutorialEngine : Singleton<TutorialEngine> {

	public void addTutorial() { // get tutorial data for tutorial modes
        // Hints are cleared when the request starts, not when the reply arrives, so they stay
        // empty until the callback refills them.
        BundleManager.descriptionHints.Clear();
		WWWForm form = new WWWForm();
        var url = CommonConfig.API_URL + "route=game/tutorial/getTutorial";
        StartCoroutine(ServerEngine.ForcePostData(url, form, AddTutorialCallbackMethod));
	}

    public void AddTutorialCallbackMethod(JSONNode data) {
        if (data != null) {
            JSONArray results = data["results"].AsArray;
            foreach (JSONNode result in results) {
                int mode = result["mode"].AsInt;
                JSONArray stages = result["stages"].AsArray;

                foreach (JSONNode stage in stages) {
                    int stage_id = stage["stage_id"].AsInt;
                    JSONArray tutorials = stage["tutorials"].AsArray;
                    List<string> keystepList = new List<string>();
                    List<string> descriptionList = new List<string>();
                    List<string> unlockItems = new List<string>();

                    if (mode == 0) {
                        foreach (JSONNode tutorial in tutorials) {
                            // Every mode-0 tutorial description for every stage is appended to the
                            // shared hint list in server order.
                            BundleManager.descriptionHints.Add((string)tutorial["description"]);
                        }
                    }

                    if (mode == 1) {
                        // i counts the steps, not the itemonly entries, so TUTORIAL_STAGE_INFO
                        // keys run 0..Count-1 as TUTORIAL_STEP reads them. For example, step,
                        // itemonly, step stores keys 0 and 1.
                        int i = 0;

                        foreach (JSONNode tutorial in tutorials) {
                            if (!"itemonly".Equals((string)tutorial["type"])) {
                                // A stage's step table is created on its first step and then
                                // reused, so a repeated load overwrites steps by index rather than
                                // clearing the table.
                                if (CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey(stage_id) == false) {
                                    CommonConfig.TUTORIAL_STAGE_INFO[stage_id] = new Dictionary<int, TutorialInfo>();
                                }
                                TutorialInfo info = new TutorialInfo();
                                info.type = (string)tutorial["type"];
                                // A missing type is stored as an empty string, so readers of
                                // info.type never see null.
                                if (info.type == null) {
                                    info.type = string.Empty;
                                }
                                JSONArray optionalItemArray = tutorial["optional"].AsArray;
                                // An "item" step both counts as a step and adds its keystep to the
                                // stage's unlock items. Its optional names are kept only when at
                                // least one is present.
                                if ("item".Equals((string)tutorial["type"])) {
                                    unlockItems.Add((string)tutorial["keystep"]);
                                    if (optionalItemArray.Count > 0) {
                                        List<string> optionalItemList = new List<string>();
                                        foreach (JSONNode optional in optionalItemArray) {
                                            optionalItemList.Add((string)optional);
                                        }

                                        if (optionalItemList.Count > 0) {
                                            info.optional = optionalItemList.ToArray();
                                        }
                                    }
                                }

                                // keystep is stored only when present and non-empty, so steps
                                // without one leave info.keystep unset.
                                if (tutorial["keystep"] != string.Empty && tutorial["keystep"] != null) {
                                    keystepList.Add((string)tutorial["keystep"]);
                                    info.keystep = (string)tutorial["keystep"];
                                }
                                descriptionList.Add((string)tutorial["description"]);
                                info.description = (string)tutorial["description"];
                                CommonConfig.TUTORIAL_STAGE_INFO[stage_id][i] = info;
                                i++;
                            } else {
                                // "itemonly" entries add no step; they only contribute their
                                // keystep to the unlock items.
                                unlockItems.Add((string)tutorial["keystep"]);
                            }
                        }
                        // Removes later duplicates while keeping first occurrences in order, and
                        // adds each distinct item to UNLOCK_ITEM_LIST once for this stage. For
                        // example, [a,b,a,c,b] adds a, b and c and leaves [a,b,c]. A stage with no
                        // unlock items keeps any TUTORIAL_STAGE_ITEM entry it already had.
                        if (unlockItems.Count > 0) {
                            for (int itemIndex = 0; itemIndex < unlockItems.Count; itemIndex++) {
                                string unlockItem = unlockItems[itemIndex];
                                CommonConfig.UNLOCK_ITEM_LIST.Add(unlockItem);
                                for (int j = itemIndex + 1; j < unlockItems.Count; j++) {
                                    if (unlockItem.Equals(unlockItems[j])) {
                                        unlockItems.RemoveAt(j);
                                        j--;
                                    }
                                }
                            }
                            CommonConfig.TUTORIAL_STAGE_ITEM[stage_id] = unlockItems.ToArray();
                        }
                    }
                }
            }
        }
    }
}
