/* Stand-in for Windows' user32.dll: there is no console window to minimize here. */
int ShowWindow(void *hWnd, int nCmdShow)
{
    return 0;
}
