using UnityEngine;

/// <summary>
/// Base for toggle buttons. A click only calls DoOnCheck, and the subclass decides whether to
/// Check.
/// </summary>
public abstract class CheckButton : MonoBehaviour {

	public GameObject CheckedSprite;
	public GameObject UncheckedSprite;

	bool isChecked;

	protected abstract void DoOnCheck();

	/// <summary>
	/// Every button starts unchecked, whatever the scene saved.
	/// </summary>
	void Awake () {
		isChecked = false;
		CheckedSprite.SetActive (false);
		UncheckedSprite.SetActive (true);
	}

	/// <summary>
	/// True - если кнопка активна. Иначе - false
	/// </summary>
	public bool IsChecked {
		get { return isChecked; }
	}
	
	/// <summary>
	/// Нажати кнопки
	/// </summary>
	public void OnClickButton () {
		DoOnCheck ();
	}

	/// <summary>
	/// Делает кнопку активной, меняя спрайты
	/// </summary>
	public virtual void Check () {
		// The guards make Check and Uncheck no-ops when the state is unchanged. Overrides must
		// call base to keep the sprites in step.
		if (isChecked) {
			return;
		}
		isChecked = true;
		CheckedSprite.SetActive (true);
		UncheckedSprite.SetActive (false);
	}

	/// <summary>
	/// Делает кнопку неактивной, меняя спрайты
	/// </summary>
	public virtual void Uncheck () {
		if (!isChecked) {
			return;
		}
		isChecked = false;
		CheckedSprite.SetActive (false);
		UncheckedSprite.SetActive (true);
	}
}
