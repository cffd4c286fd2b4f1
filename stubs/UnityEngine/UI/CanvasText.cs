// Stand-in for the renderer, for the canvases only: lists what a player would see on screen as text. Each visible
// canvas group is a line with its opacity, each visible text is a line below it, and the selected item is marked ">".
// An animated object is a line with its animator's state in brackets.
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class CanvasText
    {
        public static string Describe()
        {
            var screen = new StringBuilder();
            foreach (GameObject root in GameObject.AllInScenes().Where(g => g.transform.parent == null && g.activeInHierarchy))
            {
                if (root.GetComponent<Canvas>() != null) Draw(root.transform, 1f, 0, screen);
            }
            return screen.ToString();
        }

        private static void Draw(Transform node, float alpha, int depth, StringBuilder screen)
        {
            GameObject go = node.gameObject;
            if (!go.activeInHierarchy) return;
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null)
            {
                alpha *= group.alpha;
                if (alpha <= 0f) return;
                screen.Append(' ', depth * 2).AppendLine($"{go.name} ({alpha:0.00})");
                depth++;
            }
            if (go.GetComponent<Animator>() is Animator animator && animator.State != "")
            {
                screen.Append(' ', depth * 2).AppendLine($"{go.name} [{animator.State}]");
            }
            string text = go.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI tmp && tmp.enabled ? tmp.text
                : go.GetComponent<Text>() is Text legacy && legacy.enabled ? legacy.text : null;
            if (!string.IsNullOrEmpty(text))
            {
                bool selected = EventSystem.current != null && EventSystem.current.currentSelectedGameObject is GameObject s
                    && Within(node, s.transform);
                screen.Append(' ', depth * 2).AppendLine((selected ? "> " : "") + text);
            }
            foreach (Transform child in node.Children) Draw(child, alpha, depth, screen);
        }

        private static bool Within(Transform node, Transform ancestor)
        {
            for (; node != null; node = node.parent)
            {
                if (node == ancestor) return true;
            }
            return false;
        }
    }
}
