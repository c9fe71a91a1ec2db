/*
 * Queues completed quests and shows them one at a time in the quest complete window. update takes
 * the oldest quest only when a scene is loaded, its name lacks rhog_, and the window is not
 * already in WindowQueue. The window gets a preview of the quest's drop table made with
 * checkLootRoll true, and an unavailable window puts the quest back at the front.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Service_Quests: Service
{
    private Service_Loot lootSvc = Service.get<Service_Loot>();
    private Gui_QuestCompleteWindow ActiveGui;
    private List<QuestData> QuestList = new List<QuestData>();

    public Service_Quests() {}

    public void AddCompletedQuest(QuestData quest)
    {
        // List.Contains keeps a quest from being queued twice while it waits.
        if (!QuestList.Contains(quest))
        {
            QuestList.Add(quest);
        }
    }

    public override void update(float deltaTime)
    {
        base.update(deltaTime);

        if (QuestList.Count > 0 && Game.current.currentScene != null && !Game.current.currentScene.name.Contains("rhog_") && !(WindowQueue.Instance.Contains(GuiManager.current.getGui("quest_complete_window") as Gui_QuestCompleteWindow)))
        {
            QuestData quest = QuestList[0];
            QuestList.RemoveAt(0);
            spawnNewGui(quest);
        }
    }

    private void spawnNewGui(QuestData quest)
    {
        Gui_QuestCompleteWindow quest_gui = GuiManager.current.getGui("quest_complete_window") as Gui_QuestCompleteWindow;
        if (quest_gui != null)
        {
            ActiveGui = quest_gui;
            // checkLootRoll is true, so the window shows the roll that is next in line; the claim
            // grants it through Loot.
            ActiveGui.openWindow(lootSvc.GetLootResult(quest.DropTableID, true), quest.ID);            
        }
        else
        {
            // Kept first in line until the window can be fetched.
            QuestList.Insert(0, quest);
        }
    }

    public void WindowDismissed(Gui_QuestCompleteWindow gui)
    {
        // Only the window this service opened clears ActiveGui.
        if (ActiveGui == gui)
        {
            ActiveGui = null;            
        }
    }    
}
