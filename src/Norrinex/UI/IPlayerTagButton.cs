/*
 * Player tag button contract with press and highlight callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    public interface IPlayerTagButton
    {
        void OnPress();

        void OnHighlight();
    }
}
