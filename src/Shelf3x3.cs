/*
 * Nine-layer shelf that uses the three-by-three shape and otherwise behaves as Shelf2x2.
 */
using System.Collections.Generic;
using Yurowm.GameCore;

public class Shelf3x3 : Shelf2x2 {

    public override int GetLayerCount() {
        return 9;
    } 
    public override IEnumerator<int2> Shape() {
        return BigObjectHelper.Shape3x3();
    }
}
