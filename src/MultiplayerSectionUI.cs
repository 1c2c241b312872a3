/*
 * Marks a UI object with the MultiplayerSections value it belongs to.
 */
using UnityEngine;

public class MultiplayerSectionUI : MonoBehaviour {

    public MultiplayerSections Section;
}
