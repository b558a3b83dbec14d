/*
 * Builds the goal preview for a level. EmitCounters collects TargetCounter objects from either the
 * running session's goals or the goal prefabs chosen in LevelDesign.selected. Init then places
 * them under goalParent, sizes them for the layout and, after play, marks unfinished ones red.
 * Init also fills the collect label and the optional extra-moves offer, whose "+N" text comes from
 * the minigame model's buyMovementMoves.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common.Managers;
using TMPro;

public class GoalContent : MonoBehaviour {
    public TextMeshProUGUI collectText;
    public GameObject goalParent;

    public GameObject addMoves;
    public TextMeshProUGUI movesText;
    public MultipleText addMovesText;


    /// <summary>
    /// Any type other than Current reads the prefab list, so only goals whose prefab appears in the
    /// selected design are included. Each goal's design entry is matched by EqualContent and is
    /// null when none matches.
    /// </summary>
    public static List<TargetCounter> EmitCounters(PreviewType type) {
        var counters = new List<TargetCounter>();
        List<ILevelGoal> goals;
        if (type == PreviewType.Current)
            goals = SessionInfo.current.GetGoals();
        else goals = Yurowm.GameCore.Content.GetPrefabList<ILevelGoal>(
                m => Yurowm.GameCore.Utils.Contains(LevelDesign.selected.goals, n => n.prefab == m));

        foreach (var goal in goals) {
            var info = LevelDesign.selected.goals.FirstOrDefault(x => x.prefab.EqualContent(goal));
            counters.AddRange(goal.GetPreviewCounters(goal, LevelDesign.selected, info, type));
        }
        return counters;
    }



    public void Init(bool initial, bool showAddMoves)
    {
        if (collectText != null)
        {
            collectText.SetText(Manager.Get<TranslationsManager>().GetText("minigame.collect", "Collect"));
        }

        var counters = EmitCounters(initial ? PreviewType.Initial : PreviewType.Current);
        foreach(var counter in counters)
        {
            counter.transform.SetParent(goalParent.transform);
            counter.gameObject.transform.localScale = Vector3.one;
            counter.transform.localPosition = Vector3.zero;

            // Only the post-play view highlights goals; in the Initial preview every counter keeps
            // its default colors.
            if (!initial && !counter.complete)
            {
                var text = counter.GetComponentInChildren<Text>();
                if (text != null)
                {
                    text.color = Manager.Get<ColorManager>().GetColorForName("font_white");
                }
                var bg = counter.gameObject.transform.FindChildRecursively("bg");
                if (bg != null)
                {
                    bg.GetComponent<Image>().color = Manager.Get<ColorManager>().GetColorForName("red");
                }
            }


            // Each counter must carry a LayoutElement, which gets a fixed 90 by 120 size.
            var layotElement = counter.GetComponent<LayoutElement>();
            layotElement.preferredHeight = 120;
            layotElement.preferredWidth = 90;
        }

        if(addMoves!=null)
        {
            addMoves.gameObject.SetActive(showAddMoves);
        }

        if(addMovesText!=null)
        {
            addMovesText.text = string.Format("+{0}", Manager.Get<ModelManager>().minigame.buyMovementMoves);
            movesText.text = Manager.Get<TranslationsManager>().GetText("minigame.move", "Moves!");
        }
    }
}
