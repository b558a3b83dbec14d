/*
 * Destroyable chip worth one reward point that plays its destroy sound and then waits for its
 * destroy animation. Its sprite set is written to a sprite XML attribute, copied into slot
 * content, and read back into graphicSet on setup.
 */
using System.Collections;
using System.Xml.Linq;

public class Pig : IChip, IDestroyable, INeedToBeSetup {
    
    public int destroyReward => 1;
    
    public IEnumerator Destroying() {
        sound.Play("Destroying");
        yield return animator.PlayAndWait("Destroying");
    }
    
    public override void Serialize(XElement xContent) {
        xContent.Add(new XAttribute("sprite", graphicSet));
    }

    public override void Deserialize(XElement xContent, SlotContent slotContent) {
        slotContent["sprite"].Int = int.Parse(xContent.Attribute("sprite").Value);
    }

    public void OnSetupByContentInfo(Slot slot, SlotContent info) {
        graphicSet = info["sprite"].Int;
    }

    public void OnSetup(Slot info) {}
}
