/*
 * Fades the menu in over 0.4 s, holds it for one second, then fades it out again before closing
 * it.
 */
using DG.Tweening;

public class LoadingMenu : Welmenia.Menu {

	public override void Open() {
		group.alpha = 0;
		base.Open();

		Sequence s = DOTween.Sequence();
		s.Append(group.DOFade(1,.4f));
		s.AppendInterval(1);
		s.OnComplete(Close);

	}

	public override void Close() {
		group.alpha = 1;
		// The base Close runs only once the fade-out completes.
		group.DOFade(0,.4f).OnComplete(base.Close);
	}
}
