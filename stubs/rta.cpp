// Stand-in for the console's real-time activity service: session-changed and subscriptions-lost
// events for the users who enabled their multiplayer subscriptions.
#include "session.h"

namespace stub
{
void sessionWritten(const Session&, int, uint32_t)
{
}
}
