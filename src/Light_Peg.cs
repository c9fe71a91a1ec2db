/*
 * A draggable piece that snaps to its peg after init. A drag that ends off any peg sends it back
 * to its start, and unless the puzzle is already won, every drag end rescores the board through
 * Security_Workspace.checkWinner.
 */
using UnityEngine;

// Handles the movement and dragging of the symbols

internal class Light_Peg : PeggableItem
{
    public override void postInit()
    {
        base.postInit();
        snapToPeg();
    }

    public override void mouseUp(Point2D mouseLoc)
    {
        if (isDragging)
        {
            base.mouseUp(mouseLoc);
            if ( occupiedPeg == null )
            {
                ResetPosition();
            }
            if( !CheckIsWon() )
            {
                Security_Workspace.checkWinner();
            }
        }
        else
        {
            base.mouseUp(mouseLoc);
        }
    }

    public override bool CheckIsWon()
    {
        return Security_Workspace.isWon;    
    }
}
