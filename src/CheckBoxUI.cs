using UnityEngine;

public class CheckBoxUI : MonoBehaviour {

	GameObject Checker;
	/// <summary>
	/// Starts false whatever the first child's initial active state is.
	/// </summary>
	bool isChecked;

	void Awake () {
		// The first child is the check mark and must exist by Awake.
		Checker = transform.GetChild (0).gameObject;
	}

	/// <summary>
	/// Выбрать чекбокс
	/// </summary>
	public void Check () {
		Checker.SetActive (true);
		isChecked = true;
	}

	/// <summary>
	/// Отменить выбор чекбокса
	/// </summary>
	public void Uncheck () {
		Checker.SetActive (false);
		isChecked = false;
	}

	/// <summary>
	/// Выбрав чекбокс = true
	/// </summary>
	public bool IsChecked {
		get { return isChecked; }
	}
}
