using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A code-lock puzzle: place pieces on pegs to match a random hidden solution, with lights hinting
/// how close the guess is. State is static, so one puzzle is live at a time.
/// </summary>
internal class Security_Workspace : GhostGameWidget
{
    public static bool isWon;
    private int numOfPegs;
    private bool allowDuplicates;

    private static bool showCorrectCorrectly;

    private static string victoryScript = null;
    
    private static List<Light_Peg> theSolution;
    public static List<Peg> allPegs;
    public static List<Light_Peg> allPieces;
    public static List<Light_Indicator> allLights;

    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);
        victoryScript = node.getAttribute("victory_script");
        allowDuplicates = GCTools.stringToBool( node.getAttribute( "allow_duplicates", "false" ) );
        showCorrectCorrectly = GCTools.stringToBool(node.getAttribute("show_correct", "false"));

        isClickable = true;
    }

    public override void postInit()
    {
        base.postInit();
        isWon = false;
        allPegs = new List<Peg>();
        allPieces = new List<Light_Peg>();
        allLights = new List<Light_Indicator>();
        
        theSolution = new List<Light_Peg>();
        foreach (Widget child in getChildren())
        {
            if (child is Peg && child.ActiveEnabled)
            {
                allPegs.Add((Peg)child);
            }
            else if (child is Light_Peg && child.ActiveEnabled)
            {
                allPieces.Add((Light_Peg)child);
            }
            else if (child is Light_Indicator && child.ActiveEnabled)
            {
                allLights.Add((Light_Indicator)child);
            }
        }
        //set the number of pegs participating in this puzzle to the min of the number of pegs
        //and number of indicators on the board.
        numOfPegs = Mathf.Min(allPegs.Count,allLights.Count);
        allPegs.RemoveRange(numOfPegs, allPegs.Count - numOfPegs);
        if (allPieces.Count > 0)
        {
            //create a solution of the size of the number of pegs, using only pieces 
            //that are part of the chest lock floor ... the number of which might 
            // be fewer than the number of pegs.
            for (int i = 0; i < numOfPegs; i++)
            {
                Light_Peg tmpPeg = allPieces[Random.Range(0, allPieces.Count)];
                // Without duplicates a piece repeats only once every piece is in the solution.
                while (theSolution.Contains(tmpPeg) && !allowDuplicates && theSolution.Count < allPieces.Count)
                {
                    tmpPeg = allPieces[Random.Range(0, allPieces.Count)];
                }
                theSolution.Add(tmpPeg);
            }
        }
       
        //Debug - see the solution in the console
        foreach (Light_Peg chkPeg in theSolution)
        {
            Debug.Log(chkPeg.id);
        }
    }
    
    public override void localUpdate(float deltaTime)
    {
        base.localUpdate(deltaTime);

    }
        
    //This has a number of potential for encountering races.
    public static void checkWinner()
    {
        int pegCount = 0;
        foreach (Peg p in allPegs)
        {
            if (p.occupant != null)
            {
                pegCount++;
            }
        }
        // Lights only give feedback once every peg is filled; otherwise they all turn off.
        if (allPegs.Count == pegCount)
        {
            //see how close the solution is to the current board.
            foreach (Light_Indicator i in allLights)
            {
                i.newState = Light_Indicator.LightState.WRONG_PEG;
            }
            int correct = 0;
            int right = 0;
            for (int i = 0; i < theSolution.Count; i++)
            {
                // An exact match counts as correct; a piece that is in the solution but on another
                // peg counts as right.
                if (theSolution[i] == allPegs[i].occupant)
                {
                    correct++;
                    // If we have the correct answer,  mark piece as correct
                    // so that the correct image can be chosen.
                    Light_Peg lock_piece = allPegs[i].occupant as Light_Peg;
                    if (lock_piece != null)
                    {
                        lock_piece.bIsCorrect = true;
                    }

                    if (showCorrectCorrectly)
                    {
                        allLights[i].newState = Light_Indicator.LightState.CORRECT_PEG;
                    }
                }
                else if (theSolution.Contains(allPegs[i].occupant as Light_Peg))
                {
                    right++;
                    if (showCorrectCorrectly)
                    {
                        allLights[i].newState = Light_Indicator.LightState.RIGHT_PEG;
                    }
                }
            }
            // Without show_correct the hints are not tied to pegs: the first lights show the
            // correct count, then the right count, the rest stay wrong, e.g. 1 correct and 2 right
            // on 4 pegs lights C, R, R, W.
            if (!showCorrectCorrectly)
            {
                for (int i = 0; i < allPegs.Count; i++)
                {
                    if (i < correct)
                    {
                        allLights[i].newState = Light_Indicator.LightState.CORRECT_PEG;
                    }
                    else if (i < right + correct)
                    {
                        allLights[i].newState = Light_Indicator.LightState.RIGHT_PEG;
                    }
                }
            }

            if (correct == allPegs.Count)
            {
                isWon = true;

                foreach( Light_Peg item in Security_Workspace.allPieces )
                {
                    item.bTexChanged = true;
                    item.dragEnable = false;
                }

                if (!string.IsNullOrEmpty(victoryScript))
                {
                    Service.get< Service_Scripting >().runScript(victoryScript);
                }
            }
            
        }
        else
        {
            foreach (Light_Indicator i in allLights)
            {
                i.newState = Light_Indicator.LightState.OFF;
            }
        }



    }

    public void skipPuzzle()
    {
        if (isWon)
        {
            return;
        }

        for (int i = 0; i < theSolution.Count; ++i)
        {
            // checkWinner runs after each placement but only reports a win after the last peg is
            // filled.
            theSolution[i].AttachToPeg(allPegs[i]);
            theSolution[i].bTexChanged = true;
            checkWinner();
        }
    }
}
