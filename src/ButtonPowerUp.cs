/*
 * Moves power-ups between the purchase list and the slot on PanelBuyStep2 that is being filled.
 * Clicking a list button clones it into CurrentCardPowerUp and lowers the list count; any power-up
 * already in that slot is returned first. Clicking a copy that already sits in a slot returns it
 * to the list button with the same PowerUpId. Both paths end with
 * BuyCardControler.RefreshPowerUps, so the list reflects the new counts. Quantity keeps
 * LabelQuantity in step, so LabelQuantity must be set before the first assignment.
 */
using System.Linq;
using UnityEngine;

// Botão de power-up da compra: na lista (BuyCardControler.TableOfTabPowerUps) ou, copiado, no espaço de uma cartela/rodada.
public class ButtonPowerUp : MonoBehaviour
{
    private int _quantity;

    public int PowerUpId;
    public PowerUpType Type;
    public bool Confirmed;
    public UILabel LabelQuantity;
    public PanelBuyStep2 PanelBuyStep2;

    public int Quantity
    {
        get { return _quantity; }
        set
        {
            _quantity = value;
            // The format {0:0} shows no decimals, so a quantity of 3 gives "x3".
            LabelQuantity.text = string.Format("x{0:0}", _quantity);
        }
    }

    /// <summary>
    /// Needs both a Collider and a UIPanel on this object; turning the collider back on lets
    /// touches reach OnClick again.
    /// </summary>
    public void EnablePW()
    {
        GetComponent<Collider>().enabled = true;
        GetComponent<UIPanel>().alpha = 1f;
    }

    public void DisablePW()
    {
        // With the collider off, touches no longer reach OnClick; half alpha shows the button
        // dimmed.
        GetComponent<Collider>().enabled = false;
        GetComponent<UIPanel>().alpha = 0.5f;
    }

    private void OnClick()
    {
        // A confirmed button ignores clicks, both in the list and in a slot.
        if (Confirmed)
            return;

        // Uma cópia num espaço: devolve-a à lista.
        var slot = PanelBuyStep2.CardPowerUp.FirstOrDefault(c => c.PowerUpObject == gameObject);
        if (slot != null)
        {
            GiveBack(slot);
            PanelBuyStep2.BuyCardControler.RefreshPowerUps();
            return;
        }

        // An empty list button cannot be placed.
        if (Quantity <= 0)
            return;

        var current = PanelBuyStep2.CurrentCardPowerUp;
        // A slot holds one power-up, so its occupant goes back to the list before the new one is
        // placed.
        if (current.PowerUpObject != null)
            GiveBack(current);

        var copy = Instantiate(gameObject);
        // Setting transform.parent keeps the world transform, so the local position and scale are
        // reset to sit the copy at the slot's origin at its own size.
        copy.transform.parent = current.ParentObject.transform;
        copy.transform.localPosition = Vector3.zero;
        copy.transform.localScale = new Vector3(1, 1, 1);
        current.PowerUpObject = copy;
        current.EmptyPowerUp.SetActive(false);
        current.RemoveIcon.SetActive(true);

        // Goes through the property so the list button's label shows the lowered count.
        Quantity--;
        PanelBuyStep2.BuyCardControler.RefreshPowerUps();
    }

    // Como BuyCardControler.ClearCards: o botão da lista com o mesmo PowerUpId recebe +1, a cópia é destruída.
    private void GiveBack(PowerUpCardsUI slot)
    {
        // The id is read from the slot's copy; if no list button has that id, no count is
        // restored, but the copy is still removed.
        var powerUpId = slot.PowerUpObject.GetComponent<ButtonPowerUp>().PowerUpId;
        var item = PanelBuyStep2.BuyCardControler.ListPW.FirstOrDefault(p => p.GetComponent<ButtonPowerUp>().PowerUpId == powerUpId);
        if (item != null)
            item.GetComponent<ButtonPowerUp>().Quantity++;

        // Destroy only takes effect at the end of the frame, so the copy is deactivated first to
        // disappear at once.
        slot.PowerUpObject.SetActive(false);
        Destroy(slot.PowerUpObject);
        slot.PowerUpObject = null;
        slot.EmptyPowerUp.SetActive(true);
        slot.RemoveIcon.SetActive(false);
    }
}
