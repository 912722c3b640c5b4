/*
 * Tab button built from several objects: SetSelected shows the selected set and hides the
 * unselected set, or the reverse, and SetOnClickAction gives every listed button the same action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DecoratedTabButton : MonoBehaviour {

    [SerializeField] private List<GameObject> selectedViewObjects;
    [SerializeField] private List<GameObject> unselectedViewObjects;
    [SerializeField] private List<Button> buttons;

    public void SetSelected(bool selected) {
        selectedViewObjects.ForEach(obj => obj.SetActive(selected));
        unselectedViewObjects.ForEach(obj => obj.SetActive(!selected));
    }

    public void SetOnClickAction(UnityAction onClick) {
        buttons.ForEach(button => button.SetAction(onClick));
    }

}
