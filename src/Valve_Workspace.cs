/*
 * Valve puzzle widget whose target number comes from XML or is picked at random after init. The
 * current total is the sum of each valve's value for its current state, and calculateWinningState
 * compares it with the target to run the over, under or victory script. After a win, isWon stops
 * all further checks, and the chosen target is added to save data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

internal class Valve_Workspace : GhostGameWidget
{
    string victoryScript;
    string overScript;
    string underScript;

    public bool isWon = false;
    public int calculatedNumber;

    public string winningValue;
    public float highestValue;

    public List<Valve> allValves;

    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);
        victoryScript = node.getAttribute("victory_script");
        overScript = node.getAttribute("over_script");
        underScript = node.getAttribute("under_script");
        // The default "-1" tells postInit to pick a random target.
        winningValue = node.getAttribute("winning_numbers", "-1");
        
    }


    public override void postInit()
    {
        base.postInit();

        allValves = new List<Valve>();
        int baseTotal = 0;
        highestValue = 0f;

        //Populate all the valves
        foreach(Widget w in getChildren()){
            if(w is Valve){
                allValves.Add((Valve)w);
            }
        }
        //Calculate the win number...
        foreach (Valve v in allValves)
        {
            // baseTotal sums every valve's state-0 value and highestValue every valve's state-2
            // value, and both bound the random target below.
            baseTotal += v.stateValues[0];
            highestValue += v.stateValues[2];
        }

        //Randomly select a winning value if it was set...
        if (winningValue.Contains(","))
        {
            List<string> winnableNumbers = new List<string>();
            string[] splitValues = GCTools.csvToStringList(winningValue).ToArray();
            foreach (string s in splitValues){
                winnableNumbers.Add(s);
            }
            if (winnableNumbers.Count > 0)
            {
                // A comma-separated list such as "30,45,50" yields one of its entries at random;
                // the integer Range excludes its upper bound, so every index can be chosen.
                winningValue = winnableNumbers[UnityEngine.Random.Range(0, winnableNumbers.Count)];
            }
        }

        //Default for the number so it's not always going to lock, have the one off value pegged
        //At our "MAX" value of the last slider being CLOSED...
        if (winningValue == "-1")
        {
            int pinnedOffValue = 0;
            // Needs at least three valves. With state-0 values 0, 0, 0 and state-2 values 10, 20,
            // 30, baseTotal is 0, highestValue 60 and the pinned value 30, so the target is 30 to
            // 59 because the upper bound is exclusive.
            pinnedOffValue = allValves[2].stateValues[2];
            winningValue = UnityEngine.Random.Range(baseTotal + pinnedOffValue, (int)highestValue).ToString();
        }

        //Since we probably already have values at the closed state, we might want
        //to see if we need to run the scripts too...
        calculateWinningState();
    }

    internal void calculateWinningState()
    {
        if (!isWon)
        {
            calculatedNumber = 0;
            foreach (Valve valve in allValves)
            {
                // currentState is cast to an index into stateValues, so each valve's state order
                // must match its stateValues array.
                calculatedNumber += valve.stateValues[(int)valve.currentState];
            }
            // The over and under scripts run again on each call while the puzzle is unsolved.
            if (calculatedNumber > GCTools.stringToInt(winningValue) && !string.IsNullOrEmpty(overScript))
            {
                Service.get<Service_Scripting>().runScript(overScript);
            }
            // A total of 0 never triggers the under script.
            if (calculatedNumber < GCTools.stringToInt(winningValue) && calculatedNumber != 0 && !string.IsNullOrEmpty(underScript))
            {
                Service.get<Service_Scripting>().runScript(underScript);
            }
            if (calculatedNumber == GCTools.stringToInt(winningValue))
            {
                isWon = true;
                if (!string.IsNullOrEmpty(victoryScript))
                {
                    Service.get<Service_Scripting>().runScript(victoryScript);
                }
            }
        }
    }
    protected override List<String> getSaveDataProperties()
    {
        var saveData = base.getSaveDataProperties();
        // Adds the chosen target to the saved properties.
        saveData.Add("winningValue");
        return saveData;
    }

    #region For Dev & Test Only
    public void skipPuzzle()
    {
        // Sets the target to 40 and puts every valve in the HALF state.
        winningValue = "40";
        foreach (Valve valve in allValves)
        {
            valve.SetState(Valve.ValveState.HALF);
        }
    }
    #endregion
}
