/* Stand-in for the headset's native library avr_api: it keeps what AtwAPI sends it in avr_state,
 * where tests read it, and prints one line for each call it receives. */
#include <stdio.h>

typedef struct
{
    float x, y, z, w;
} avrQuatf;

struct
{
    avrQuatf head;
    int calls;
    int opaque;  /* BeforeForwardOpaque events */
    int surface; /* 1 while the dual surface exists */
    int frames;  /* frames drawn on it */
    int show, hover, hands;
    float point[2];
} avr_state = { { 0, 0, 0, 1 } };

static void received(const char *what)
{
    avr_state.calls++;
    printf("avr_api: %s\n", what);
    fflush(stdout);
}

int nativePrepareFrame(avrQuatf pose)
{
    received("nativePrepareFrame");
    avr_state.head = pose;
    return 0;
}

int nativeGetOrientation(double absTime, avrQuatf *pose)
{
    received("nativeGetOrientation");
    *pose = avr_state.head;
    return 0;
}

int nativeResetHeadTracker(int mode)
{
    received("nativeResetHeadTracker");
    avr_state.head = (avrQuatf) { 0, 0, 0, 1 };
    return 0;
}

/* Ids of SVR.PluginEvent. */
static void OnRenderEvent(int eventID)
{
    switch (eventID)
    {
    case 0:
        received("CreatDual");
        avr_state.surface = 1;
        break;
    case 1:
        received("DrawDual");
        avr_state.frames += avr_state.surface;
        break;
    case 2:
        received("DestroyDual");
        avr_state.surface = 0;
        break;
    case 3:
        received("BeforeForwardOpaque");
        avr_state.opaque++;
        break;
    }
}

void *GetRenderEventFunc(void)
{
    return (void *)OnRenderEvent;
}

void TriggerShowDualSurface(int show)
{
    received("TriggerShowDualSurface");
    avr_state.show = show;
}

void TriggerHover(int hover)
{
    received("TriggerHover");
    avr_state.hover = hover;
}

void SetScreenPoint(float left, float right)
{
    received("SetScreenPoint");
    avr_state.point[0] = left;
    avr_state.point[1] = right;
}

void ShowHand(void)
{
    received("ShowHand");
    avr_state.hands++;
}
