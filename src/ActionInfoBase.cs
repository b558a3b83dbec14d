using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// One step of a dialogue script. Each root child of the script names its action type, e.g.
/// &lt;ActionHighlightBooster boosterName="CrossBooster"/&gt;; the attributes go to Deserialize.
/// </summary>
public abstract class ActionInfo
{
    public Dialogue dialogue;

    public virtual void OnDialogueCreated() { }

    public virtual void OnDialogueStart() { }

    public virtual void OnActionStart(ActionInfo action) { }

    public abstract IEnumerator Logic();

    public virtual void OnActionComplete(ActionInfo action) { }

    public virtual void OnDialogueComplete() { }

    public abstract string GetDetails();

    public abstract void Serialize(XElement xml);

    public abstract void Deserialize(XElement xml);

    /// <summary>
    /// Null when no action type has the element's name.
    /// </summary>
    public static ActionInfo Parse(XElement xml)
    {
        string name = xml.Name.LocalName;
        Type type = typeof(ActionInfo).Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(ActionInfo).IsAssignableFrom(t) && t.Name == name);
        if (type == null)
        {
            return null;
        }
        ActionInfo action = (ActionInfo)Activator.CreateInstance(type);
        action.Deserialize(xml);
        return action;
    }
}
