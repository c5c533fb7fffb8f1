/*
 * Shop menu contract: open with bool callback, close with decision, refresh display.
 */
using System;

public interface ShopMenuInterface
{
    void Open(Action<bool> onComplete);

    void Close(bool decision = false);

    void UpdateDisplay();
}
