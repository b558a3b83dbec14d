/*
 * A UI connector with no fields, whose Init does nothing.
 */
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    
    public class EmptyConnector : UIConnector
    {
        public void Init()
        {
            
        }
    }
}
